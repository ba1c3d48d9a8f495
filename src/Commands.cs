/// <summary>
/// Player and debug actions on the model. They cover settings, taps and merges, bonuses that take a
/// rewarded flag, era purchase, offline coin claims, rating and consent, and debug tools for time,
/// coins, spawning and definitions.
/// </summary>
public interface ICommands
{
    void Audio(bool value);
    void Language(string value);
    bool Egg(StageType stageType);
    void Mutator(StageType stageType);
    /// <summary>
    /// Both tap commands return an EntityTapCommandResult, so the caller can react to the outcome
    /// of a merge tap or a coin tap.
    /// </summary>
    EntityTapCommandResult EntityTapMerge(EntityInstance entityInstance);
    EntityTapCommandResult EntityTapCoins(EntityInstance entityInstance);
    void BonusSpecial(StageType stageType, int targetEntityId, bool rewarded);
    void BonusBoost(bool rewarded);
    void BonusDoubleIncome(bool rewarded);
    void BuyEra();
    void ClaimOfflineCoins(bool doubleReward);
    void RateApp(bool rated);
    void ClaimNewFishReward(StageType stageType, bool video);
    void GDPR(int value);
}

public interface IDebugCommands
{
    void SetEra(StageType stageType);
    void NextEntity(StageType stageType);
    void SpawnBonusEntity(StageType stageType, EntityType bonusType);
    void AddCoins();
    void AddMutatorBuffer(StageType stageType, int value);
    void AddTime(double value);
    void ToggleNewDefinitions();
    double GetAutoMutatorIncreaseDelta(StageType stageType);
}
