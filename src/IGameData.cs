/*
 * Read-only game state that the model exposes to views and services. It covers the player's level
 * and coins, analytics counters, settings, the active timed event, offline coins, bonus timers and
 * per-stage data. Apart from TimeOffset, no member here can be set, so state can't be changed
 * through this interface. Its values move only through the model behind it, and TimeOffset lets
 * the game clock be shifted either way.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IGameData
{   
    string PlayerId { get; }
    
    int PlayerLevel { get; } 
    
    int PlayerXp { get; }
    
    /// <summary> Player coins to spend</summary>
    double PlayerCoins { get; } 

    /// <summary> What is the total coins earned by the player so far </summary>
    double StatTotalCoins { get; }
    
    /// <summary> Game time offset to simulate additional time - positive or negative </summary>
    double TimeOffset { set; }
    
    /// <summary> How many times player started the game, Analytics</summary>
    int StartGameCounter { get; }
    
    /// <summary> How many times player merged the fishes, Analytics</summary>
    int MergeEntityCounter { get; }

    /// <summary> How many times player merged the fishes in Event, Analytics</summary>
    int StatEventMergeEntityCounter { get; }

    /// <summary> How many times player generated fish, Analytics</summary>
    int GeneratedEntityCounter { get; }

    /// <summary> Music is on or off </summary>
    bool MusicOn { get; }
    
    /// <summary> How many times player entered the museum </summary>
    int MuseumOpenCounter { get;}
    
    /// <summary>
    /// The one event currently running, out of those listed in Events.
    /// </summary>
    IEventInstance ActiveEvent { get; }
    
    /// <summary> First info about Offline coins, player still not received the reward yet</summary>
    bool OfflineCoinsConfirmed { get; }
    
    bool IsFirstSession { get; }
    
    /// <summary> Current amount of offline coins avaiable to send</summary>
    double OfflineCoins { get; }

    /// <summary> Bonus double coins active or not </summary>
    bool IsBonusDoubleIncomeActive { get; }
    
    /// <summary> Bonus double coins remaining time </summary>
    double BonusDoubleIncomeRemainingTime { get; }
    
    /// <summary>
    /// The boost has three views: the time it has left, whether it is running, and whether it can
    /// be started.
    /// </summary>
    double BonusBoostRemainingTime { get; }
    
    bool IsBonusBoostActive { get; }
    
    bool IsBonusBoostReady { get; }
    
    /// <summary> Which definitions of indexes will be used </summary>
    int UseNewCharacterDefinition { get; }

    /// <summary>
    /// GetStage picks one of Stages by StageType, which is either DEFAULT or EVENT.
    /// </summary>
    IEnumerable<IStageData> Stages { get; }
    
    IStageData GetStage(StageType stageType);
    
    IEnumerable<IEventInstance> Events { get; }
    
    EntityType[] BonusInstances { get; }
    
    int RateApp { get;}
    
    string Language { get; }
    
    bool CanGenerateBoostWithoutRewardedVideo { get;}
    
    int GDPR { get; }
}
