/*
 * Stores a script file's labels by key and looks them up through the localization manager, so
 * lookups use the language-mapped key.
 */
using System;
using System.Collections.Generic;

namespace AVG
{
    public class KSStorage
    {
        public string fullPath;
        public string fileName;
        public Dictionary<string, KSLabel> allLabels = new Dictionary<string, KSLabel>();

        public void addLabel(KSLabel lb)
        {
            // A label whose key is already stored replaces the old one.
            allLabels[lb.key] = lb;
            lb.storage = this;
        }

        public KSLabel getDefaultLabel()
        {
            return getLabel("$_DEF_");
        }

        public KSLabel getLabel(String key)
        {
            // The key is mapped through the language first; a key that is not stored returns null
            // rather than throwing.
            key = LocalizationMgr.I.GetLanguage(key);

            if (allLabels.ContainsKey(key))
            {
                return allLabels[key];
            }
            else
            {
                return null;
            }
        }

        public void print()
        {
            foreach (var lb in allLabels.Values)
            {
                lb.print();
            }
        }
    }
}
