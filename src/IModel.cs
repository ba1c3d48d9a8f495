/// <summary>
/// Game model entry point: Init takes saved progress, Update runs each frame and Serialize produces
/// the state to save.
/// </summary>
public interface IModel
{
    IActions Actions { get; }
    IGameData GameData { get; }
    ICommands Commands { get; }

    void Init(ProgressData progressData);
    void Update();
    string Serialize();
    void OpenMuseumScreenStat();
}
