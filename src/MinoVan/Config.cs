/*
 * Reads named settings from the page's query parameters through Settings.ReadQueryParam and, when
 * a parameter comes back empty, falls back to default values kept in the lists of a ConfigObject
 * asset. Each getter looks up its default by a linear name search in the list for its type. Every
 * fallback goes through the static ConfigObject.instance, so an instance must have been
 * constructed before any getter needs a default. If a name is absent from the list, FirstOrDefault
 * yields null and reading DefaultValue throws. The integer, float and slider getters catch that
 * and return 0; the others let it propagate.
 */
using MinoVan;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MinoVan
{

    public class Config
    {
        /// <summary>
        /// Any exception, whether from the query read, the default lookup or a parse such as "abc"
        /// or "12.5", is caught and turned into 0.
        /// </summary>
        public static int GetInt(string name)
        {
            try
            {
                string param = Settings.ReadQueryParam(name);
                if (param == "")
                    return ConfigObject.instance.integers.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
                return int.Parse(param);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
        public static float GetFloat(string name)
        {
            try
            {
                string param = Settings.ReadQueryParam(name);
                if (param == "")
                    return ConfigObject.instance.floats.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
                // float.Parse uses the current culture's number format, and a failed parse lands
                // in the catch below and returns 0.
                return float.Parse(param);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }
        public static string GetString(string name)
        {
            string param = Settings.ReadQueryParam(name);
            if (param == "")
                return ConfigObject.instance.strings.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
            return param;
        }

        public static bool GetBool(string name)
        {
            string param = Settings.ReadQueryParam(name);
            if (param == "")
                return ConfigObject.instance.bools.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
            // Only these three spellings count as true, so "TRUE" or "yes" returns false.
            return param == "True" || param == "true" || param == "1";
        }
        public static Color GetColor(string name)
        {
            string param = Settings.ReadQueryParam(name);
            if (param == "")
                return ConfigObject.instance.colors.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
            // The query value is expected as hex without the hash, so "ff0000" becomes "#ff0000"
            // and parses to red. A named colour such as "red" becomes "#red", fails to parse and
            // gives white.
            param = "#" + param;
            Color color = Color.white;
            if (!ColorUtility.TryParseHtmlString(param, out color))
                color = Color.white;
            return color;
        }

        public static float GetSlider(string name)
        {
            try
            {
                string param = Settings.ReadQueryParam(name);
                if (param == "")
                    return ConfigObject.instance.sliders.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
                // The Range attribute only limits the default in the inspector, and a query value
                // is not clamped, so "2.5" returns 2.5.
                return float.Parse(param);
            }
            catch (System.Exception)
            {
                return 0;
            }
        }

        public static string GetDropdown(string name)
        {
            string param = Settings.ReadQueryParam(name);
            if (param == "")
                return ConfigObject.instance.dropdowns.Where(x => x.Name == name).FirstOrDefault().DefaultValue;
            // The value is returned as given and is not checked against the entry's options list.
            return param;
        }
    }

    public class ConfigObject : ScriptableObject
    {
        public static ConfigObject instance;

        [InspectorName("Config Params")]
        public List<IntegersKeyValue> integers = new List<IntegersKeyValue>();
        public List<FloatsKeyValue> floats = new List<FloatsKeyValue>();
        public List<BoolsKeyValue> bools = new List<BoolsKeyValue>();
        public List<StringsKeyValue> strings = new List<StringsKeyValue>();
        public List<ColorsKeyValue> colors = new List<ColorsKeyValue>();
        public List<SlidersKeyValue> sliders = new List<SlidersKeyValue>();
        public List<DropdownsKeyValue> dropdowns = new List<DropdownsKeyValue>();

        public ConfigObject()
        {
            // Whichever ConfigObject is constructed last becomes the instance that every Config
            // getter reads defaults from.
            instance = this;
        }
    }


    [System.Serializable]
    public class IntegersKeyValue
    {
        public string Name;
        public int DefaultValue;
    }
    [System.Serializable]
    public class FloatsKeyValue
    {
        public string Name;
        public float DefaultValue;
    }
    [System.Serializable]
    public class BoolsKeyValue
    {
        public string Name;
        public bool DefaultValue;
    }
    [System.Serializable]
    public class StringsKeyValue
    {
        public string Name;
        public string DefaultValue;
    }
    [System.Serializable]
    public class ColorsKeyValue
    {
        public string Name;
        public Color DefaultValue;
    }
    [System.Serializable]
    public class SlidersKeyValue
    {
        public string Name;
        [Range(0, 1)]
        public float DefaultValue;
    }
    [System.Serializable]
    public class DropdownsKeyValue
    {
        public string Name;
        /// <summary>
        /// Config never reads this list.
        /// </summary>
        public List<string> options = new List<string>();
        public string DefaultValue;
    }
}
