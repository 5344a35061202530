/*
 * Data types for parsed script tags. KSTagParamValue holds one parsed key, value and default, and
 * KSTag is one command with its parameter list and a next link to the following tag. KSElm is the
 * string map passed to handlers; its typed getters return a default when a key is absent.
 */
using System;
using System.Collections.Generic;

namespace AVG
{

    public class KSElm
    {
        public Dictionary<string, string> data;

        public KSElm()
        {
            data = new Dictionary<string, string>();
        }

        /// <summary>
        /// Copies the entries into a new dictionary, so later changes to either KSElm don't affect
        /// the other; Clone does the same.
        /// </summary>
        public KSElm(KSElm e)
        {
            data = new Dictionary<string, string>(e.data);
        }

        /// <summary>
        /// Copies every entry of e over this one, so e wins on a shared key.
        /// </summary>
        public void Merge(KSElm e)
        {
            foreach (KeyValuePair<string, string> item in e.data)
            {
                data[item.Key] = item.Value;
            }
        }

        public void Set(string key, string value)
        {
            if (data.ContainsKey(key))
            {
                data[key] = value;
            }
            else
            {
                data.Add(key, value);
            }
        }

        public bool isVoid(string key)
        {
            if (data.ContainsKey(key))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Prefers id, then name, then def.
        /// </summary>
        public string Id(string def = "")
        {
            if (data.ContainsKey("id"))
            {
                return data["id"];
            }
            else if (data.ContainsKey("name"))
            {
                return data["name"];
            }
            else
            {
                return def;
            }
        }
        /*
         获得string类型的值
        */
        public string String(string key, string def = "")
        {
            if (data.ContainsKey(key))
            {
                return data[key];
            }
            else
            {
                return def;
            }
        }
        /*
         获得bool类型的值
        */
        public bool Boolen(string key, bool def = false)
        {
            // Any present value other than the exact string false counts as true, so 0, False and
            // an empty string all give true.
            if (data.ContainsKey(key))
            {
                return data[key] != "false";
            }
            else
            {
                return def;
            }
        }
        /*
         获得Int类型的值
        */
        public int Int(string key, int def = 0)
        {
            if (data.ContainsKey(key))
            {
                // int.Parse uses the current culture and throws on text that is not an integer,
                // such as 1.5. Only a missing key gets def.
                return int.Parse(data[key]);
            }
            else
            {
                return def;
            }
        }

        public double Double(string key, double def = 0)
        {
            if (data.ContainsKey(key))
            {
                // Invariant culture, so 1.5 parses the same under any system locale; Float below
                // does the same.
                return double.Parse(data[key], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                return def;
            }
        }

        public float Float(string key, float def = 0)
        {
            if (data.ContainsKey(key))
            {
                return float.Parse(data[key], System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                return def;
            }
        }
        /*
         clone
        */
        public KSElm Clone()
        {
            KSElm npe = new KSElm();
            foreach (KeyValuePair<string, string> item in data)
            {
                npe.data[item.Key] = item.Value;
            }
            return npe;
        }
    }

    public class KSTagParamValue
    {
        public bool macroarg;
        public bool entity;
        public string key = string.Empty;
        public string value = string.Empty;
        /// <summary>
        /// Fallback text written after | in the script. GetElm uses it when a %name macro argument
        /// is empty.
        /// </summary>
        public string def = string.Empty;
    }

    public class KSTag
    {
        public int line;
        public KSStorage storage;
        public KSLabel label;
        public List<KSTagParamValue> tagParams = new List<KSTagParamValue>();
        /// <summary>
        /// Following tag in run order. NextTag follows this link and moves to the next label when
        /// it is null.
        /// </summary>
        public KSTag next;
        public int index;
        public string name;
        public bool hasCond;

        /// <summary>
        /// Returns the value of the first parameter with this key, or an empty string when none
        /// matches.
        /// </summary>
        public string getValue(string key)
        {
            for (int j = 0, len = tagParams.Count; j < len; j++)
            {
                KSTagParamValue param = tagParams[j];
                if (param.key == key)
                {
                    return param.value;
                }
            }
            return string.Empty;
        }

        public void print()
        {
            // ch tags are skipped to keep per-character text out of the log.
            if (name == "ch")
            {
                return;
            }

            // Ticks count 100 ns units, so dividing by 10000 gives milliseconds. The modulo keeps
            // 0 to 9999, a stamp that repeats every ten seconds.
            string debugStr = (DateTime.Now.Ticks / 10000 % 10000) + "@" + name;
            for (int j = 0, c = tagParams.Count; j < c; j++)
            {
                KSTagParamValue param = tagParams[j];
                debugStr += " ";
                debugStr += param.key;
                debugStr += "=>";
                debugStr += param.value;

                if (param.def.Length > 0)
                {
                    debugStr += "|";
                    debugStr += param.def;
                }
            }
            Utils.Log(debugStr);
        }
    }
}
