/*
 * Each test writes a save through GameRun, plays the game on a short command script and checks the
 * object trees it printed and the save it left. Bottom, Tank and Mutator are object paths taken
 * from CoreLoopTests, so renaming them there moves these clicks and trees too.
 */
using Xunit;
using static GameRun;
using static CoreLoopTests;

// The rules the core loop rests on, each seen through a game run from a hand-made save.
public class CoreRulesTests
{
    [Theory]
    [InlineData(0, "Era4bg", "EntityAnimal", "meerkat", -1)]
    [InlineData(1, "Era4fishbg", "EntityFish", "ice_cod", 1)]
    public void ASaveBeforeTheNewDefinitionsPlaysOnTheOldOnes(int useNew, string background, string prefab, string kind, int saved)
    {
        using (GameRun run = new GameRun(false))
        {
            // WriteSave merges arrays by index, so this entry lays Id 4 and egg 19 over the
            // default stage and keeps its other fields; only the flag differs between the cases.
            run.WriteSave("19,19", "{UseNewCharacterDefinition:" + useNew + ",StageInstances:[{Id:4,EggEntityId:19}]}");
            string output = run.Play("frames 40", "tree Game/Stages");

            Assert.Contains(background + "(Clone)", output);
            Assert.Equal(2, Count(output, prefab + "(Clone)"));
            Assert.Equal(2, Count(output, "Gr: sprite=" + kind));
            // A save with flag 0 keeps the old definitions and is written back with -1, while flag
            // 1 is saved unchanged.
            Assert.Equal(saved, (int)run.Saved()["UseNewCharacterDefinition"]);
        }
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    public void TheTankIsFullAtThePlayerLevelsCharacters(int level, bool full)
    {
        using (GameRun run = new GameRun(false))
        {
            run.SetConfig("egg_generator_generates_each", 1000);
            // The same eight fish fill the tank at level 1 and leave room at level 2, as the two
            // cases expect.
            run.WriteSave("1,2,3,4,5,6,1,2", "{PlayerLevel:" + level + "}");
            string output = run.Play("frames 40", "wait 1.2", "tree " + Bottom + "/Content/EggNormal", "click " + Bottom,
                "frames 2", "tree " + Tank);

            string egg = After(output, "tree " + Bottom + "/Content/EggNormal");
            Assert.Equal(full, egg.Contains("FishIcon (inactive)"));
            Assert.Equal(full, egg.Contains("material=GrayscaleMaterial"));
            if (full)
            {
                Assert.Matches("EggFullText: \"[^\"]+\"", egg);
            }
            Assert.Equal(!full, egg.Contains("EggFullText (inactive)"));
            // Clicking the generator adds an egg to the tank only in the case that had room.
            Assert.Equal(full ? 0 : 1, Count(After(output, "tree " + Tank), "Egg(Clone)"));
        }
    }

    [Fact]
    public void TheMutatorHidesAtTheErasLastKind()
    {
        using (GameRun run = new GameRun(false))
        {
            // The large coin count means a hidden mutator cannot come from a lack of coins.
            run.WriteSave("6", "{PlayerCoins:100000,StageInstances:[{EggEntityId:6}]}");
            string output = run.Play("frames 40", "tree MainCanvas/MainScreen/BottomBar", "click " + Mutator);

            Assert.Contains("MutatorBar (inactive)", output);
            Assert.Contains("inactive " + Mutator, output);
            Assert.DoesNotContain("MUTATOR_STEP", output);
        }
    }
}
