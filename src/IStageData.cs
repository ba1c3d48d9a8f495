/*
 * Read-only view of one stage: its entity id range and definitions, the entities it holds, mutator
 * state and pricing, and checks for merging, spawning and buying. StageHelper and
 * StageEntitiesDefinition supply the per-entity details for this stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IStageData
{
    /// <summary> The latest numeric entity in this stage </summary>
    int LatestEntityDiscovered { get; }
    
    IStageEntities StageEntitiesDefinition { get; }
        
    /// <summary> How many times in total player clicked on the boat button </summary>
    int ButtonTaps { get; }
    
    /// <summary> Minimum entity in this Stage </summary>
    int MinEntityId { get; }

    /// <summary> Maximum entity in this Stage </summary>
    int MaxEntityId { get; }

    /// <summary> Helper to optained Type, Graphics, other details for Entity </summary>
    IStageHelper StageHelper { get; }
    
    /// <summary> Unique id of the Stage </summary>
    int Id { get; }
    
    /// <summary> Type of the Stage </summary>
    StageType Type { get; }
    
    int EggEntityId { get; }
    
    /// <summary> Current value of the mutator </summary>
    int MutatorValue { get; }
    
    /// <summary> How many mutator steps player can buy in once </summary>
    int MutatorBufferSize { get; }

    /// <summary> Cost for the mutator </summary>
    double MutatorStepPrice { get; }

    IEnumerable<int> EntityIds { get; }

    /// <summary>
    /// CanMerge comes in a form for the whole stage and a form for one entity id.
    /// </summary>
    bool CanMerge();
    bool CanMerge(int entityId);
    /// <summary>
    /// Whether a new entity can spawn depends on the player level passed in.
    /// </summary>
    bool CanSpawnNewEntity(int playerLevel);

    /// <summary> Is it possible to buy another stage</summary>
    bool CanBuy();
}
