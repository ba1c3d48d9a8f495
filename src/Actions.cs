/*
 * Holds the game's notification events, with one Dispatch method per event that raises it with the
 * given arguments. Each Dispatch checks for subscribers first, so calling it when nobody listens
 * does nothing. Model creates one instance in Init and calls these methods when eras, entities,
 * bonuses, events, stages or the language change. Other code subscribes through the IActions
 * interface.
 */
using System;

internal class Actions : IActions
{
    // Events

    public event Action OnNewEraStarted;

    public void DispatchNewEraStarted()
    {
        if (OnNewEraStarted != null) OnNewEraStarted();
    }

    public event Action<EntityInstance> OnCreateEntity;

    public void DispatchCreateEntity(EntityInstance entityInstance)
    {
        if (OnCreateEntity != null) OnCreateEntity(entityInstance);
    }

    public event Action<StageType, int, int> OnEntityChanged;

    public void DispatchEntityChanged(StageType stageType, int fromEntity, int toEntity)
    {
        if (OnEntityChanged != null) OnEntityChanged(stageType, fromEntity, toEntity);
    }

    public event Action OnNewEntityDiscovered;

    public void DispatchNewEntityDiscovered()
    {
        if (OnNewEntityDiscovered != null) OnNewEntityDiscovered();
    }

    public event Action OnDoubleIncomeChanged;

    public void DispatchDoubleIncomeChanged()
    {
        if (OnDoubleIncomeChanged != null) OnDoubleIncomeChanged();
    }

    public event Action OnEventChanged;

    public void DispatchEventChanged()
    {
        if (OnEventChanged != null) OnEventChanged();
    }

    /// <summary>
    /// Model.HandleEvents raises DispatchNewStageCreated(StageType.EVENT) only after the event
    /// stage data exists, and DispatchStageRemoved only after it has been removed, so handlers
    /// already see the updated stage list.
    /// </summary>
    public event Action<StageType> OnNewStageCreated;

    public void DispatchNewStageCreated(StageType stageType)
    {
        if (OnNewStageCreated != null) OnNewStageCreated(stageType);
    }

    public event Action<StageType> OnStageRemoved;

    public void DispatchStageRemoved(StageType stageType)
    {
        if (OnStageRemoved != null) OnStageRemoved(stageType);
    }

    public event Action<int> OnEntityAutoMerged;

    public void DispatchEntityAutoMerged(int entityId)
    {
        if (OnEntityAutoMerged != null) OnEntityAutoMerged(entityId);
    }

    /// <summary>
    /// Model.AddEntity raises this with the event stage id when the event's last character is
    /// discovered; DispatchEventEnded is raised from Model.HandleEvents once the event's end time
    /// has passed.
    /// </summary>
    public event Action<int> OnEventCompleted;

    public void DispatchEventCompleted(int eventId)
    {
        if (OnEventCompleted != null) OnEventCompleted(eventId);
    }

    public event Action<int> OnEventEnded;

    public void DispatchEventEnded(int eventId)
    {
        if (OnEventEnded != null) OnEventEnded(eventId);
    }

    public event Action OnLanguageChanged;

    public void DispatchLanguageChanged()
    {
        if (OnLanguageChanged != null) OnLanguageChanged();
    }

    public event Action OnMutatorEvolved;

    public void DispatchMutatorEvolved()
    {
        if (OnMutatorEvolved != null) OnMutatorEvolved();
    }
}
