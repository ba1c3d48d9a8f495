/*
 * Holds the static definition tables and the serializable shapes they are read into: config
 * values, characters, player levels, stages, events, event characters and localized texts. Lookups
 * are linear scans by id or level. Most GetByID methods fall back to the first element when
 * nothing matches, so an unknown id yields a valid-looking record and an empty table throws.
 * DefinitionConfig.Init must run after its row array is filled, or its typed fields stay at
 * default. DefinitionCharacter and DefinitionEventCharacters both implement IStageEntities, so
 * stage code queries either table the same way.
 */
using System;


// The definitions the game loads at start (MainApp.LoadDefinitions and InitModel).
public static class Definitions {

    /// <summary>
    /// Model.Init reads Player and Events, so these slots must be assigned before it is called.
    /// </summary>
    public static DefinitionConfig Config;
    public static DefinitionCharacter Character;
    public static DefinitionPlayer Player;
    public static DefinitionStages Stages;
    public static DefinitionEvents Events;
    public static DefinitionEventCharacters EventCharacters;
    public static DefinitionLocalizations Localizations;
}


[Serializable]
public struct StructLocalization
{
    public int id;
    public string en;
    public string de;
    public string es;
    public string pt;
    public string nl;
    public string fr;
    public string it;
    public string ru;
    public string ar;

    /// <summary>
    /// Returns seven languages in the fixed order en, de, es, pt, nl, fr, it; ru and ar are not
    /// included.
    /// </summary>
    public string[] GetLatinTexts() {
        return new[] { en, de, es, pt, nl, fr, it };
    }
}


// CONFIG
[Serializable]
public class DefinitionConfig {

    /// <summary>
    /// Raw name/value rows; Init copies them into the typed fields below, which keep their default
    /// values until Init runs.
    /// </summary>
    public StructConfig[] IDLE_MERGE_GAME_CONFIG;
    public double MaxOfflineHours;
    public double EvolutionBoostDuration ;
    public double SpecialDoubleDuration ;
    public double EvolutionBoostFish ;
    public int EvolutionBoostGeneratesEach ;
    public int StartFishCount ;
    public double StartGoldCount ;
    public float EvolutionBoostMergeFishTime ;
    public float MergeFishTime ;
    public int SpecialFishLevelKoef ;
    public int EggGeneratorGeneratesEach ;
    public int EventMinMergeCount ;
    public float SpecialBoostGeneratesFirstTime ;
    public float SpecialBoostGeneratesNextTime ;
    public float SpecialFishGeneratesFirstTime ;
    public float SpecialFishGeneratesNextTime ;
    public float SpecialDoubleGeneratesFirstTime ;
    public float SpecialDoubleGeneratesNextTime ;
    public int MaxVideoFishOnScreen ;
    public int AdsPerDay ;
    public float BackgroundRestartTime ;
    public int BonusDoubleIncomeEndWarning;
    public int MutatorMaxCountBase ;
    public int RateFirstEntity ;
    public int RateAttempts ;
    public float NewFishStepKoefReward;
    public float NewFishWithVideoStepKoefReward;
    public float GeneratorGeneratesEach;
    public float ButtonsShake;
    public float TutorialIdleSeconds;
    public int TutorialFishCount;
    public int FishTapsToNextMutatorStep;

    public DefinitionConfig() { }

    /// <summary>
    /// Each field is looked up by its snake_case key, and a key absent from the rows gives 0.
    /// Integer fields truncate the float toward zero, so 2.9 becomes 2. Double fields receive the
    /// float widened and carry only float precision.
    /// </summary>
    public void Init() {
        MaxOfflineHours = GetConfig("max_offline_hours");
        EvolutionBoostDuration = GetConfig("evolution_boost_duration");
        SpecialDoubleDuration = GetConfig("special_double_duration");
        EvolutionBoostFish = GetConfig("evolution_boost_fish");
        EvolutionBoostGeneratesEach = (int) GetConfig("evolution_boost_generates_each");
        StartFishCount = (int) GetConfig("start_fish_count");
        StartGoldCount = GetConfig("start_gold_count");
        EvolutionBoostMergeFishTime = GetConfig("evolution_boost_merge_fish_time");
        MergeFishTime = GetConfig("merge_fish_time");
        SpecialFishLevelKoef = (int) GetConfig("special_fish_level_koef");
        EggGeneratorGeneratesEach = (int) GetConfig("egg_generator_generates_each");
        EventMinMergeCount = (int) GetConfig("event_min_merge_count");
        SpecialBoostGeneratesFirstTime = GetConfig("special_boost_generates_first_time");
        SpecialBoostGeneratesNextTime = GetConfig("special_boost_generates_next_time");
        SpecialFishGeneratesFirstTime = GetConfig("special_fish_generates_first_time");
        SpecialFishGeneratesNextTime = GetConfig("special_fish_generates_next_time");
        SpecialDoubleGeneratesFirstTime = GetConfig("special_double_generates_first_time");
        SpecialDoubleGeneratesNextTime = GetConfig("special_double_generates_next_time");
        MaxVideoFishOnScreen = (int) GetConfig("max_video_fish_on_screen");
        AdsPerDay = (int) GetConfig("ads_per_day");
        BackgroundRestartTime = GetConfig("background_restart_time");
        BonusDoubleIncomeEndWarning = (int) GetConfig("bonus_double_income_end_warning");
        MutatorMaxCountBase = (int) GetConfig("mutator_max_count_base");
        RateFirstEntity = (int) GetConfig("rate_first_entity");
        RateAttempts = (int) GetConfig("rate_attempts");
        NewFishStepKoefReward = GetConfig("new_fish_step_koef_reward");
        NewFishWithVideoStepKoefReward = GetConfig("new_fish_with_video_step_koef_reward");
        GeneratorGeneratesEach = GetConfig("generator_generates_each");
        ButtonsShake = GetConfig("buttons_shake");
        TutorialIdleSeconds = GetConfig("tutorial_idle_seconds");
        TutorialFishCount = (int) GetConfig("tutorial_fish_count");
        FishTapsToNextMutatorStep = (int) GetConfig("fish_taps_to_next_mutator_step");
    }

    /// <summary>
    /// Returns the value of the first row whose name matches exactly, or 0 when none does, so a
    /// mistyped key reads as zero instead of failing. Throws if the row array was never filled.
    /// </summary>
    private float GetConfig(string name) {
        foreach (var c in IDLE_MERGE_GAME_CONFIG)
            if (c.name == name)
                return c.value;
        return 0;
    }
}

// CHARACTER DATAS
[Serializable]
public class DefinitionCharacterData {

    /// <summary>
    /// The field name matches the key in the loaded data so a name-matching serializer can fill it;
    /// the _NEW wrapper below does the same for the alternate key.
    /// </summary>
    public StructCharacter[] IDLE_MERGE_GAME_CHARACTER;

    public DefinitionCharacterData() {
    }
}

[Serializable]
public class DefinitionCharacterNewData {

    public StructCharacter[] IDLE_MERGE_GAME_CHARACTER_NEW;

    public DefinitionCharacterNewData() {
    }
}


// CHARACTERS
public class DefinitionCharacter : IStageEntities {

    /// <summary>
    /// Filled from outside; every lookup below scans this array and throws if it is null.
    /// </summary>
    public StructCharacter[] data;

    public DefinitionCharacter() {
    }

    /// <summary>
    /// Returns the first character with this id, or data[0] when none matches. For example,
    /// StageHelperDefault.CommandMerge asks for id+1 past the last character and then receives
    /// data[0]'s era.
    /// </summary>
    public StructCharacter GetByID(int id) {
        for (var i = 0; i < data.Length; i++)
            if (data[i].id == id)
                return data[i];

        return data[0];
    }

    /// <summary>
    /// Returns the smallest id among characters whose era equals stageId, or -1 if the era has
    /// none. For ids 5, 3, 8 in era 2, the first match sets 5, then 3 replaces it, and 8 does not.
    /// </summary>
    public int GetMinId(int stageId) {
        var minId = -1;
        foreach (var obj in data)
            if (obj.era == stageId)
                if (minId == -1 || obj.id < minId)
                    minId = obj.id;

        return minId;
    }

    /// <summary>
    /// Mirrors GetMinId and returns the largest id in the era, or -1.
    /// </summary>
    public int GetMaxId(int stageId) {
        var maxId = -1;
        foreach (var obj in data)
            if (obj.era == stageId)
                if (maxId == -1 || obj.id > maxId)
                    maxId = obj.id;

        return maxId;
    }

    /// <summary>
    /// These accessors inherit GetByID's fallback, so an unknown id reports the first character's
    /// era, name, graphics or prefab.
    /// </summary>
    public int GetStageId(int entityId) {
        return GetByID(entityId).era;
    }

    public string GetName(int entityId) {
        return GetByID(entityId).name;
    }

    public string GetGraphics(int entityId) {
        return GetByID(entityId).graphics;
    }

    /// <summary>
    /// The prefab name is taken from the entity_type column.
    /// </summary>
    public string GetPrefabName(int entityId) {
        return GetByID(entityId).entity_type;
    }
}


// PLAYER
[Serializable]
public class DefinitionPlayer {

    public StructPlayer[] IDLE_MERGE_GAME_PLAYER;

    public DefinitionPlayer() {
    }

    /// <summary>
    /// Returns the row for the exact level, or the first row when none matches. Model.Init sets
    /// PlayerMaxXp from this, so a level beyond the table gets the first level's xp; Exists lets
    /// callers tell the two cases apart.
    /// </summary>
    public StructPlayer GetByLevel(int level) {
        for (var i = 0; i < IDLE_MERGE_GAME_PLAYER.Length; i++)
            if (IDLE_MERGE_GAME_PLAYER[i].player_level == level)
                return IDLE_MERGE_GAME_PLAYER[i];

        return IDLE_MERGE_GAME_PLAYER[0];
    }

    /// <summary>
    /// Stops at the first match; an empty table gives false.
    /// </summary>
    public bool Exists(int level) {
        var exists = false;
        foreach (StructPlayer st in IDLE_MERGE_GAME_PLAYER)
            if (st.player_level == level) {
                exists = true;
                break;
            }

        return exists;
    }
}

// STAGE
[Serializable]
public class DefinitionStagesData {

    public StructStage[] Stages;

    public DefinitionStagesData() {
    }
}

/// <summary>
/// Same name-matching wrapper as the character data, here for the Stages_new key.
/// </summary>
[Serializable]
public class DefinitionStagesNewData {

    public StructStage[] Stages_new;

    public DefinitionStagesNewData() {
    }
}

public class DefinitionStages {

    public StructStage[] data;

    public DefinitionStages() {
    }

    /// <summary>
    /// Uses the same first-element fallback as the other GetByID methods.
    /// </summary>
    public StructStage GetByID(int id) {
        for (var i = 0; i < data.Length; i++)
            if (data[i].id == id)
                return data[i];

        return data[0];
    }

    /// <summary>
    /// Returns the largest stage id, starting from 0, so an empty table or all non-positive ids
    /// give 0. CommandMerge uses it as the upper bound when advancing eras.
    /// </summary>
    public int GetMaxStage() {
        var res = 0;
        foreach (StructStage st in data)
            if (res < st.id)
                res = st.id;

        return res;
    }
}

// EVENT
[Serializable]
public class DefinitionEvents {

    public StructEvent[] Events;

    public DefinitionEvents() {
    }

    /// <summary>
    /// Initialises each event through its array slot, so any values Init sets are stored in the
    /// array element itself.
    /// </summary>
    public void Init() {
        for (var i = 0; i < Events.Length; i++)
            Events[i].Init();
    }

    /// <summary>
    /// An unknown id returns the first event, so HandleEvents must only pass ids taken from this
    /// table.
    /// </summary>
    public StructEvent GetByID(int id) {
        for (var i = 0; i < Events.Length; i++)
            if (Events[i].id == id)
                return Events[i];

        return Events[0];
    }
}

/// <summary>
/// Event-specific characters keyed by event_id instead of era; here the stageId parameters of
/// IStageEntities hold an event id.
/// </summary>
[Serializable]
public class DefinitionEventCharacters : IStageEntities {

    public StructEventCharacter[] EventCharacters;

    public DefinitionEventCharacters() {
    }

    public StructEventCharacter GetByID(int id) {
        for (var i = 0; i < EventCharacters.Length; i++)
            if (EventCharacters[i].id == id)
                return EventCharacters[i];

        return EventCharacters[0];
    }

    /// <summary>
    /// Uses the same min/max scan as DefinitionCharacter, but filters on event_id.
    /// Model.HandleEvents uses the minimum as the event stage's egg, and Model.AddEntity treats
    /// reaching the maximum as completing the event.
    /// </summary>
    public int GetMinId(int stageId) {
        int minId = -1;
        foreach (StructEventCharacter obj in EventCharacters)
            if (obj.event_id == stageId)
                if (minId == -1 || obj.id < minId)
                    minId = obj.id;

        return minId;
    }

    public int GetMaxId(int stageId) {
        int maxId = -1;
        foreach (StructEventCharacter obj in EventCharacters)
            if (obj.event_id == stageId)
                if (maxId == -1 || obj.id > maxId)
                    maxId = obj.id;

        return maxId;
    }

    public int GetStageId(int entityId) {
        return GetByID(entityId).event_id;
    }

    public string GetName(int entityId) {
        return GetByID(entityId).name;
    }

    public string GetGraphics(int entityId) {
        return GetByID(entityId).graphics;
    }

    public string GetPrefabName(int entityId) {
        return GetByID(entityId).entity_type;
    }
}

// LOCALIZATION
[Serializable]
public class DefinitionLocalizations {

    /// <summary>
    /// Result of Translate: the language actually used (possibly switched to "en"), the text, and
    /// success false when neither language had a string and the fallback text was returned.
    /// </summary>
    public struct TranslatedText {

        public int id;
        public string text;
        public string lang;
        public bool success;
    }

    public StructLocalization[] Localizations;

    public DefinitionLocalizations() {
    }

    /// <summary>
    /// A null or empty lang means the player's current language from MainApp.Model.GameData, and a
    /// null result there is retried in English. GetByID already uppercases every language except
    /// ar, so the uppercase flag matters mainly for ar. With find and a nonzero replace id, every
    /// occurrence of find is replaced by the translation of replace in the same language; for
    /// example, Translate(10, find: "{x}", replace: 20) puts text 20 into text 10. When replace has
    /// no text, the nested call returns the default empty fallback, so find is simply removed.
    /// </summary>
    public TranslatedText Translate(int id, string lang = null, string fallback = "", bool uppercase = false,
        string find = null, int replace = 0) {
        if (string.IsNullOrEmpty(lang))
            lang = MainApp.Model.GameData.Language;

        var translatedText = new TranslatedText { id = id, text = GetByID(id, lang), lang = lang };
        if (translatedText.text == null) {
            translatedText.lang = "en";
            translatedText.text = GetByID(id, translatedText.lang);
        }

        if (translatedText.text != null) {
            if (uppercase)
                translatedText.text = translatedText.text.ToUpper();

            if (find != null && replace != 0) {
                var translate = Translate(replace, translatedText.lang);
                translatedText.text = translatedText.text.Replace(find, translate.text);
            }

            translatedText.success = true;
        } else {
            translatedText.success = false;
            translatedText.text = fallback;
        }

        return translatedText;
    }

    /// <summary>
    /// Finds the first row with this id and returns that language's column, uppercased for every
    /// language except ar. An unknown id or an unlisted language code returns null, which Translate
    /// treats as missing.
    /// </summary>
    private string GetByID(int id, string lang) {
        for (var i = 0; i < Localizations.Length; i++)
            if (Localizations[i].id == id) {
                if (lang == "en")
                    return Localizations[i].en.ToUpper();
                if (lang == "it")
                    return Localizations[i].it.ToUpper();
                if (lang == "ar")
                    return Localizations[i].ar;
                if (lang == "de")
                    return Localizations[i].de.ToUpper();
                if (lang == "es")
                    return Localizations[i].es.ToUpper();
                if (lang == "fr")
                    return Localizations[i].fr.ToUpper();
                if (lang == "nl")
                    return Localizations[i].nl.ToUpper();
                if (lang == "pt")
                    return Localizations[i].pt.ToUpper();
                if (lang == "ru")
                    return Localizations[i].ru.ToUpper();
                return null;
            }

        return null;
    }
}
