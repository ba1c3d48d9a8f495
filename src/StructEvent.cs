/*
 * Event schedule entry whose Init parses event_start as day.month.year at UTC midnight into a
 * timestamp, ending event_start_duration days later; other formats leave both timestamps unset.
 */
using System;

[Serializable]
public struct StructEvent
{
	public int id;
	public string event_start;
	public int event_start_duration;
	public int event_duration;


	public double StartTimestamp;
	public double EndTimestamp;
	

	public void Init()
	{
		string[] separatedDate = event_start.Split('.');
		
		if(separatedDate.Length == 3)
		{
			DateTime date = new DateTime(int.Parse(separatedDate[2]), int.Parse(separatedDate[1]), int.Parse(separatedDate[0]), 0, 0, 0, DateTimeKind.Utc);
			StartTimestamp = ServerTime.GetTimestampForDate(date);
			EndTimestamp = StartTimestamp + event_start_duration * 24 * 60 * 60;
		}
	}
}
