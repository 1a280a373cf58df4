/*
 * Collects the PlayerPrefs key strings and the animal count shared across the game; all members
 * are static or const, so they are read through the class name.
 */
using UnityEngine;

public class PlayerPrefsConstants : MonoBehaviour
{
    public const string ARTVOTE_SHOWED = "artvote_showed";
    public const string FULL_CYCLES_TOTAL = "FullCycles";
    public const string VOTING_FLAG = "is_voted";
    public const string HEALED_FLAGS = "healed_animals_array";
    public const string OVERALL_LOUSES_PLAYED = "louse_minigame_cycles_counter";
    public const string PUSHES_TRIGGER_TIMERS = "push_trigger_timer";
    public const string ILL_ICONS_ARRAY = "ill_icons_array";
    public const string SCENARIO_FLAG = "scenario_flag";
    public const string HEALINGDATA_CLEARFLAG = "healing_data_clear_flag";
    public const string TEETH_LEVEL = "teeth_level";
    public const string ANIMAL_ILL_STEP = "animal_ill_step";

    /// <summary>
    /// Sizes DelayTimer's per-animal arrays; as a static field rather than a const it can be
    /// reassigned, but arrays already created keep their size.
    /// </summary>
    public static int ANIMAL_AMOUNT = 13;
    /// <summary>
    /// Unlike the const keys above these are mutable statics, so assigning one changes which
    /// PlayerPrefs entry is used.
    /// </summary>
    public static string COINS_COUNTER = "COINS_COUNTER";
    
    public static string AMBULANCE_RECORD = "ambulance_record";
    public static string GUESSWHO_RECORD = "guesswho_record";
    public static string TOOLCLEANING_RECORD = "toolcleaning_record";

    public static string LAST_ANIMAL_ID = "last_animal_id";
    public static string ANIMAL_PRICES = "animal_prices";
    public static string SOUND_CONTROL = "Sound";
    public static string MUSIC_CONTROL = "Music";

}
