/// <summary>
/// Events the model raises so that views and services can react to game changes: new eras, entity
/// creation and change, discoveries, stage unlock and removal, the timed event lifecycle,
/// auto-merges, language changes and mutator purchases. Subscribers attach handlers here, and the
/// interface only declares them.
/// </summary>
public interface IActions
{
    /// <summary> Player started new Era. Lets separate the game progress by Era. </summary>
    event System.Action OnNewEraStarted;
    
    /// <summary> Fish appeared in the Stage. When player obtains special Fish, or after merge for example. </summary>
    event System.Action<EntityInstance> OnCreateEntity;
    
    /// <summary>
    /// Entity had changed in the Stage. This is used to change the graphics.
    /// </summary>
    event System.Action<StageType, int, int> OnEntityChanged;
    
    /// <summary> New fish has made in the stage. Bonus or Merge </summary>
    event System.Action OnNewEntityDiscovered;
    
    /// <summary>
    /// Raised when the double-income bonus changes; it pairs with IsBonusDoubleIncomeActive and
    /// BonusDoubleIncomeRemainingTime in the game data.
    /// </summary>
    event System.Action OnDoubleIncomeChanged;
    
    /// <summary> Event started, completed or ended </summary>
    event System.Action OnEventChanged;
    
    event System.Action<StageType> OnNewStageCreated; // new stage unlocked
    event System.Action<StageType> OnStageRemoved; // last fish in the stage was merged
        
    /// <summary> Player has auto-merged Fishes in default stage while in Event </summary>
    event System.Action<int> OnEntityAutoMerged;
    event System.Action<int> OnEventCompleted;
    event System.Action<int> OnEventEnded;
    
    /// <summary> Player changed language in the settings. </summary>
    event System.Action OnLanguageChanged;
    
    event System.Action OnMutatorEvolved; // player bought new mutator level
}
