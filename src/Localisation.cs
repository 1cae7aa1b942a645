/*
 * Loads translated strings from a semicolon-separated CSV resource into one static dictionary per
 * language and answers key lookups for the current language. Init creates a CSVLoader, reads the
 * file, fills every dictionary through UpdateDictionaries and then picks the language from the
 * "Language" player preference. Lookups call Init on first use. Add, Replace and Remove rewrite
 * the file through the loader and then rebuild all dictionaries. The component keeps the first
 * instance as Ins, fills a dropdown with language names and flags, and holds the per-language
 * fonts that TextLocaliser picks by the Language enum value.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;

public class Localisation : MonoBehaviour
{
    public List<Sprite> Sprites;
    public List<string> LangNames;
    public TMP_Dropdown DropDown;
    public List<TMP_FontAsset> LangsFonts = new List<TMP_FontAsset>();

    public static Localisation Ins;
    /// <summary>
    /// Member order matters: TextLocaliser and ImageLocalisation index LangsFonts and their Sprites
    /// lists by the numeric value, so those lists must follow this order.
    /// </summary>
    public enum Language { en, ru, hu, vi, da, es, it, zhtw, zhcn, ko, de, nl, no, pl, pt, ro, th, tr, uk, fi, fr, cs, sw, jp }
    /// <summary>
    /// Stays at en, the first member, until Init reads a saved choice.
    /// </summary>
    public static Language language;
    /// <summary>
    /// There is one map per language, each built from the CSV column whose header contains that
    /// language's code, and UpdateDictionaries rebuilds them all together.
    /// </summary>
    private static Dictionary<string, string> localisedEN;
    private static Dictionary<string, string> localisedRU;
    private static Dictionary<string, string> localisedHU;
    private static Dictionary<string, string> localisedVI;
    private static Dictionary<string, string> localisedDA;
    private static Dictionary<string, string> localisedES;
    private static Dictionary<string, string> localisedIT;
    private static Dictionary<string, string> localisedZHTW;
    private static Dictionary<string, string> localisedZHCN;
    private static Dictionary<string, string> localisedKO;
    private static Dictionary<string, string> localisedDE;
    private static Dictionary<string, string> localisedNL;
    private static Dictionary<string, string> localisedNO;
    private static Dictionary<string, string> localisedPL;
    private static Dictionary<string, string> localisedPT;
    private static Dictionary<string, string> localisedRO;
    private static Dictionary<string, string> localisedTH;
    private static Dictionary<string, string> localisedTR;
    private static Dictionary<string, string> localisedUK;
    private static Dictionary<string, string> localisedFI;
    private static Dictionary<string, string> localisedFR;
    private static Dictionary<string, string> localisedCS;
    private static Dictionary<string, string> localisedSW;
    private static Dictionary<string, string> localisedJP;

    /// <summary>
    /// Set by Init; GetLocalisedValue and GetDictionaryForEditor call Init while this is false.
    /// </summary>
    public static bool isInit;
    /// <summary>
    /// Shared by Init and the editing methods; each editing method creates one if none exists yet.
    /// </summary>
    public static CSVLoader csvLoader;
    private void Awake()
    {
        // A later instance returns early but Start still runs on it, so it also fills its scene's
        // dropdown; only the first one is kept across scene loads.
        if (Ins != null)
        {
            return;
        }
        Ins = this;
    }
    private void Start()
    {
        // Options are built by index from Sprites and LangNames, so LangNames must be at least as
        // long as Sprites.
        DropDown.options.Clear();
        for (int i = 0; i < Sprites.Count; i++)
        {
            TMP_Dropdown.OptionData op = new TMP_Dropdown.OptionData();
            op.text = LangNames[i];
            op.image = Sprites[i];
            DropDown.options.Add(op);
        }
        // Redraws the caption after the options list was replaced.
        DropDown.RefreshShownValue();
        // Only the instance held in Ins survives scene loads; the others go with their scene.
        if (Ins == this)
            DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The order matters: LoadCSV fills the loader's text before UpdateDictionaries reads every
    /// column from it.
    /// </summary>
    public static void Init()
    {
        csvLoader = new CSVLoader();
        csvLoader.LoadCSV();
        UpdateDictionaries();
        // A missing or unmatched preference leaves language as it was.
        isInit = true;
        string langNamePrefs = PlayerPrefs.GetString("Language");
        if (!string.IsNullOrEmpty(langNamePrefs))
        {
            // The comparison is exact and case-sensitive, so the saved code must equal an enum
            // member name; for example "zhcn" selects Language.zhcn.
            if (langNamePrefs == "en")
            {
                language = Language.en;
            }
            if (langNamePrefs == "ru")
            {
                language = Language.ru;
            }
            if (langNamePrefs == "hu")
            {
                language = Language.hu;
            }
            if (langNamePrefs == "vi")
            {
                language = Language.vi;
            }
            if (langNamePrefs == "da")
            {
                language = Language.da;
            }
            if (langNamePrefs == "es")
            {
                language = Language.es;
            }
            if (langNamePrefs == "it")
            {
                language = Language.it;
            }
            if (langNamePrefs == "zhtw")
            {
                language = Language.zhtw;
            }
            if (langNamePrefs == "zhcn")
            {
                language = Language.zhcn;
            }
            if (langNamePrefs == "ko")
            {
                language = Language.ko;
            }
            if (langNamePrefs == "de")
            {
                language = Language.de;
            }
            if (langNamePrefs == "nl")
            {
                language = Language.nl;
            }
            if (langNamePrefs == "no")
            {
                language = Language.no;
            }
            if (langNamePrefs == "pl")
            {
                language = Language.pl;
            }
            if (langNamePrefs == "pt")
            {
                language = Language.pt;
            }
            if (langNamePrefs == "ro")
            {
                language = Language.ro;
            }
            if (langNamePrefs == "th")
            {
                language = Language.th;
            }
            if (langNamePrefs == "tr")
            {
                language = Language.tr;
            }
            if (langNamePrefs == "uk")
            {
                language = Language.uk;
            }
            if (langNamePrefs == "fi")
            {
                language = Language.fi;
            }
            if (langNamePrefs == "fr")
            {
                language = Language.fr;
            }
            if (langNamePrefs == "cs")
            {
                language = Language.cs;
            }
            if (langNamePrefs == "sw")
            {
                language = Language.sw;
            }
            if (langNamePrefs == "jp")
            {
                language = Language.jp;
            }
        }
    }
    /// <summary>
    /// Splits the whole file once for each of the 24 languages. A language with no matching column
    /// header gets every key mapped to "NotFound".
    /// </summary>
    public static void UpdateDictionaries()
    {
        localisedEN = csvLoader.GetDictionatyValues("en");
        localisedRU = csvLoader.GetDictionatyValues("ru");
        localisedHU = csvLoader.GetDictionatyValues("hu");
        localisedVI = csvLoader.GetDictionatyValues("vi");
        localisedDA = csvLoader.GetDictionatyValues("da");
        localisedES = csvLoader.GetDictionatyValues("es");
        localisedIT = csvLoader.GetDictionatyValues("it");
        localisedZHTW = csvLoader.GetDictionatyValues("zhtw");
        localisedZHCN = csvLoader.GetDictionatyValues("zhcn");
        localisedKO = csvLoader.GetDictionatyValues("ko");
        localisedDE = csvLoader.GetDictionatyValues("de");
        localisedNL = csvLoader.GetDictionatyValues("nl");
        localisedNO = csvLoader.GetDictionatyValues("no");
        localisedPL = csvLoader.GetDictionatyValues("pl");
        localisedPT = csvLoader.GetDictionatyValues("pt");
        localisedRO = csvLoader.GetDictionatyValues("ro");
        localisedTH = csvLoader.GetDictionatyValues("th");
        localisedTR = csvLoader.GetDictionatyValues("tr");
        localisedUK = csvLoader.GetDictionatyValues("uk");
        localisedFI = csvLoader.GetDictionatyValues("fi");
        localisedFR = csvLoader.GetDictionatyValues("fr");
        localisedCS = csvLoader.GetDictionatyValues("cs");
        localisedSW = csvLoader.GetDictionatyValues("sw");
        localisedJP = csvLoader.GetDictionatyValues("jp");
    }

    /// <summary>
    /// Returns the stored map for the current language, initialising first if needed. en, and any
    /// value not tested below, falls through to the English map.
    /// </summary>
    public static Dictionary<string, string> GetDictionaryForEditor()
    {
        if (!isInit)
        {
            Init();
        }
        if (language == Language.ru)
        {
            return localisedRU;
        }
        if (language == Language.hu)
        {
            return localisedHU;
        }
        if (language == Language.vi)
        {
            return localisedVI;
        }
        if (language == Language.da)
        {
            return localisedDA;
        }
        if (language == Language.es)
        {
            return localisedES;
        }
        if (language == Language.it)
        {
            return localisedIT;
        }
        if (language == Language.zhtw)
        {
            return localisedZHTW;
        }
        if (language == Language.zhcn)
        {
            return localisedZHCN;
        }
        if (language == Language.ko)
        {
            return localisedKO;
        }
        if (language == Language.de)
        {
            return localisedDE;
        }
        if (language == Language.nl)
        {
            return localisedNL;
        }
        if (language == Language.no)
        {
            return localisedNO;
        }
        if (language == Language.pl)
        {
            return localisedPL;
        }
        if (language == Language.pt)
        {
            return localisedPT;
        }
        if (language == Language.ro)
        {
            return localisedRO;
        }
        if (language == Language.th)
        {
            return localisedTH;
        }
        if (language == Language.tr)
        {
            return localisedTR;
        }
        if (language == Language.uk)
        {
            return localisedUK;
        }
        if (language == Language.fi)
        {
            return localisedFI;
        }
        if (language == Language.fr)
        {
            return localisedFR;
        }
        if (language == Language.cs)
        {
            return localisedCS;
        }
        if (language == Language.sw)
        {
            return localisedSW;
        }
        if (language == Language.jp)
        {
            return localisedJP;
        }
        return localisedEN;
    }

    /// <summary>
    /// Looks the key up in the current language's map and falls back to the key itself. Example:
    /// with language ru and no row for "Exit", TryGetValue leaves value null, so "Exit" is
    /// returned.
    /// </summary>
    public static string GetLocalisedValue(string key)
    {
        if (isInit == false) { Init(); }

        // Every TryGetValue call overwrites this starting value, so the null check below is what
        // brings the key back on a miss.
        string value = key;
        switch (language)
        {
            case Language.en: localisedEN.TryGetValue(key, out value); break;
            case Language.ru: localisedRU.TryGetValue(key, out value); break;
            case Language.hu: localisedHU.TryGetValue(key, out value); break;
            case Language.vi: localisedVI.TryGetValue(key, out value); break;
            case Language.da: localisedDA.TryGetValue(key, out value); break;
            case Language.es: localisedES.TryGetValue(key, out value); break;
            case Language.it: localisedIT.TryGetValue(key, out value); break;
            case Language.zhtw: localisedZHTW.TryGetValue(key, out value); break;
            case Language.zhcn: localisedZHCN.TryGetValue(key, out value); break;
            case Language.ko: localisedKO.TryGetValue(key, out value); break;
            case Language.de: localisedDE.TryGetValue(key, out value); break;
            case Language.nl: localisedNL.TryGetValue(key, out value); break;
            case Language.no: localisedNO.TryGetValue(key, out value); break;
            case Language.pl: localisedPL.TryGetValue(key, out value); break;
            case Language.pt: localisedPT.TryGetValue(key, out value); break;
            case Language.ro: localisedRO.TryGetValue(key, out value); break;
            case Language.th: localisedTH.TryGetValue(key, out value); break;
            case Language.tr: localisedTR.TryGetValue(key, out value); break;
            case Language.uk: localisedUK.TryGetValue(key, out value); break;
            case Language.fi: localisedFI.TryGetValue(key, out value); break;
            case Language.fr: localisedFR.TryGetValue(key, out value); break;
            case Language.cs: localisedCS.TryGetValue(key, out value); break;
            case Language.sw: localisedSW.TryGetValue(key, out value); break;
            case Language.jp: localisedJP.TryGetValue(key, out value); break;
        }
        if (value == null) { value = key; }
        return value;
    }

    /// <summary>
    /// Reloads, appends the row on disk, reloads again and rebuilds every map from the reloaded
    /// text.
    /// </summary>
    public static void Add(string key, string ru, string en)
    {
        if(ru.Contains("\""))
        {
            ru.Replace('"', '"');
        }
        if(csvLoader == null)
        {
            csvLoader = new CSVLoader();
        }
        // The first LoadCSV makes sure csvFile is set. CSVLoader.Add writes straight to the file
        // and does not read csvFile.
        csvLoader.LoadCSV();
        csvLoader.Add(key, ru, en);
        csvLoader.LoadCSV();
        UpdateDictionaries();
    }
    /// <summary>
    /// Follows the same sequence as Add but goes through Edit, which moves the key's row to the end
    /// of the file.
    /// </summary>
    public static void Replace(string key, string ru, string en)
    {
        if (ru.Contains("\""))
        {
            ru.Replace('"', '"');
        }
        if (csvLoader == null)
        {
            csvLoader = new CSVLoader();
        }
        csvLoader.LoadCSV();
        csvLoader.Edit(key, ru, en);
        csvLoader.LoadCSV();
        UpdateDictionaries();
    }
    /// <summary>
    /// Removes the key's row from the file, then reloads and rebuilds the maps in the same way.
    /// </summary>
    public static void Remove(string key)
    {
        if (csvLoader == null)
        {
            csvLoader = new CSVLoader();
        }
        csvLoader.LoadCSV();
        csvLoader.Remove(key);
        csvLoader.LoadCSV();
        UpdateDictionaries();
    }
}
