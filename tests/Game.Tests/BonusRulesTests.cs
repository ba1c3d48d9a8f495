/*
 * Drives the Model directly rather than through a script: Start hosts a run for 40 frames and
 * keeps the Model it built, then each test edits GameData, calls Commands and advances time with
 * GameRun's Tick. Hatch forces chosen bonus generators due and reports the bonus eggs on screen
 * after one egg hatch, and Earned measures coins over a tick. The tests write static
 * Definitions.Config values that every test in the process sees, so the class joins the "Model"
 * collection, whose tests xUnit runs one at a time rather than in parallel with each other.
 */
using System.Collections.Generic;
using Xunit;
using static GameRun;

// The model's rules that the bonus eggs rest on, on the model that the host's scenes build in this process.
[Collection("Model")]
public class BonusRulesTests
{
    /// <summary>
    /// The GameRun is disposed when Start returns; only the Model it hosted is kept for the test to
    /// work on.
    /// </summary>
    private static Model Start()
    {
        using GameRun run = new GameRun(false);
        return run.Host("frames 40");
    }

    /// <summary>
    /// Reads PlayerCoins before and after Tick, so coins from any source during the span count.
    /// </summary>
    private static double Earned(Model m, double seconds)
    {
        double before = m._GameData.PlayerCoins;
        Tick(m, seconds);
        return m._GameData.PlayerCoins - before;
    }

    // Makes the bonus types due, hatches an egg and gives the bonus eggs then on screen.
    private static EntityType[] Hatch(Model m, params EntityType[] due)
    {
        foreach (EntityType type in due)
        {
            // A NextTimestamp of 1 lies long before the server time, so the generator counts as
            // due at the next hatch.
            m._GameData.BonusGeneratorData[type].NextTimestamp = 1;
        }
        m.SpawnNewEntityFromTapEgg(m._GameData._GetStage(StageType.DEFAULT), true);
        return m._GameData.BonusInstances;
    }

    [Fact]
    public void BonusEggsComeOnlyWithinTheScreenAndDayLimitsAndWhileTheirBonusIsNotOn()
    {
        // At level 10 with all three due, BOOST and DOUBLE_INCOME come, in that order, and SPECIAL
        // is left out at first.
        Model m = Start();
        m._GameData.ProgressData.PlayerLevel = 10;
        EntityType[] all = { EntityType.BOOST, EntityType.SPECIAL, EntityType.DOUBLE_INCOME };
        Assert.Equal(new[] { EntityType.BOOST, EntityType.DOUBLE_INCOME }, Hatch(m, all));
        // Marking kind 3 discovered makes SPECIAL eligible, yet the result stays at two eggs until
        // MaxVideoFishOnScreen rises to 3, so the screen limit is what holds it back.
        m._GameData._GetStage(StageType.DEFAULT)._LatestEntityDiscovered = 3;
        Assert.Equal(2, Hatch(m, all).Length);
        Definitions.Config.MaxVideoFishOnScreen = 3;
        Assert.Equal(new[] { EntityType.BOOST, EntityType.DOUBLE_INCOME, EntityType.SPECIAL }, Hatch(m, all));

        // After successful boost, double-income and special videos, only the special egg still
        // comes, and it still does after an egg press that finds the boost active.
        m.Commands.BonusBoost(true);
        m.Commands.BonusDoubleIncome(true);
        m.Commands.BonusSpecial(StageType.DEFAULT, 3, true);
        Assert.Equal(new[] { EntityType.SPECIAL }, Hatch(m, all));
        m.Commands.Egg(StageType.DEFAULT);
        Assert.True(m._GameData.IsBonusBoostActive);
        Assert.Equal(new[] { EntityType.SPECIAL }, Hatch(m, all));
        Assert.Equal(4, m._GameData.ProgressData.BonusEntityPerDayCurrentCount);

        // A failed special video; with the day's count then set to the AdsPerDay limit, no bonus
        // egg comes at all.
        m.Commands.BonusSpecial(StageType.DEFAULT, 3, false);
        m._GameData.ProgressData.BonusEntityPerDayCurrentCount = Definitions.Config.AdsPerDay;
        Assert.Empty(Hatch(m, all));
        // One day past today, wrapping at the end of the year (day 120 gives 121, day 365 gives 1,
        // day 366 gives 2), so the stored day never equals today's: the count restarts and the
        // special egg is counted as 1.
        m._GameData.ProgressData.BonusEntityPerDayCurrentDay = ServerTime.GetDayOfYear() % 365 + 1;
        Assert.Equal(new[] { EntityType.SPECIAL }, Hatch(m, all));
        Assert.Equal(1, m._GameData.ProgressData.BonusEntityPerDayCurrentCount);
    }

    [Fact]
    public void BoostPressesSpawnTheBoostFishOncePerPeriodAndFailedVideosGrantNothing()
    {
        Model m = Start();
        m._GameData.ProgressData.PlayerLevel = 10;
        ICommands commands = m.Commands;
        List<int> ids = m._GameData.ProgressData.StageInstances[0].EntityIds;
        double now = ServerTime.GetTimestamp();
        // All three videos fail: no boost is readied, no double income starts, no fish is added,
        // and the special generator is pushed SpecialFishGeneratesNextTime seconds past now, with
        // one second of slack.
        commands.BonusBoost(false);
        commands.BonusSpecial(StageType.DEFAULT, 3, false);
        commands.BonusDoubleIncome(false);
        Assert.False(m._GameData.IsBonusBoostReady || m._GameData.IsBonusDoubleIncomeActive);
        Assert.Equal(2, ids.Count);
        Assert.True(m._GameData.CanGenerateBoostWithoutRewardedVideo);
        Assert.InRange(m._GameData.BonusGeneratorData[EntityType.SPECIAL].NextTimestamp - now, Definitions.Config.SpecialFishGeneratesNextTime, Definitions.Config.SpecialFishGeneratesNextTime + 1);

        // A successful boost video uses up the free boost. If EvolutionBoostFish were 3, the fish
        // count would run 2 after the first press, 5 after the second, still 5 after a third press
        // in the same period returns false, 8 after EvolutionBoostGeneratesEach seconds, and 9
        // once the boost has ended and a press hatches a single fish.
        commands.BonusBoost(true);
        Assert.False(m._GameData.CanGenerateBoostWithoutRewardedVideo);
        Assert.True(commands.Egg(StageType.DEFAULT));
        Assert.Equal(2, ids.Count);
        commands.Egg(StageType.DEFAULT);
        Assert.Equal(2 + Definitions.Config.EvolutionBoostFish, ids.Count);
        Assert.False(commands.Egg(StageType.DEFAULT));
        Tick(m, Definitions.Config.EvolutionBoostGeneratesEach);
        commands.Egg(StageType.DEFAULT);
        Assert.Equal(2 + 2 * Definitions.Config.EvolutionBoostFish, ids.Count);
        Tick(m, Definitions.Config.EvolutionBoostDuration);
        Assert.False(m._GameData.IsBonusBoostActive);
        commands.Egg(StageType.DEFAULT);
        Assert.Equal(3 + 2 * Definitions.Config.EvolutionBoostFish, ids.Count);
    }

    [Fact]
    public void DoubleIncomeDoublesTheEarningsOnlyUntilItEnds()
    {
        Model m = Start();
        // Eggs every 1000 seconds keep hatches, and the fish they add, out of the measured spans;
        // the first Tick lets the model settle before measuring.
        Definitions.Config.EggGeneratorGeneratesEach = 1000;
        Tick(m);
        double normal = Earned(m, 10);
        Assert.True(normal > 0);
        m.Commands.BonusDoubleIncome(true);
        // Double income must give twice the normal 10-second earnings within half a coin, for
        // example 39.5 to 40.5 when normal is 20; after SpecialDoubleDuration the earnings must be
        // back within half a coin of normal.
        Assert.InRange(Earned(m, 10), 2 * normal - 0.5, 2 * normal + 0.5);
        Tick(m, Definitions.Config.SpecialDoubleDuration);
        Assert.False(m._GameData.IsBonusDoubleIncomeActive);
        Assert.InRange(Earned(m, 10), normal - 0.5, normal + 0.5);
    }
}
