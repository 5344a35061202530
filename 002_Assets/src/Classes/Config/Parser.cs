/*
 * Runs a script of labels and tags. LoadKSFile parses a text file into a KSStorage whose labels
 * hold chains of tags, and caches each storage by path. StepIn, StepOut and StepTo move a KSStack
 * cursor (storage, label, tag) between labels, and calls and macros save frames on _callStack.
 * Update counts WaitTime down by each frame's Time.deltaTime and then calls runTag, which records
 * macro bodies, expands macro calls or passes the tag to Handlers.Handler.Exec; the returned code
 * decides whether to run on, wait or stop. The parse cursors are also used by runtime macro
 * recording, and AllMacros and MacroParamStack are static, so every Parser shares them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace AVG
{
    /// <summary>
    /// One frame of execution: a storage, a label within it and the tag to run next. Saved frames
    /// let a call or macro return to the tag it left.
    /// </summary>
    public class KSStack
    {
        public KSStorage Storage;
        public KSLabel Label;
        public KSTag Tag;
    }

    public class Parser
    {
        /// <summary>
        /// Milliseconds left before Update runs the next tag. Update acts only while this is
        /// positive, so a zero or negative value idles the parser until DoNextTag, Skip,
        /// SkipToNextStep or StepIn sets it positive.
        /// </summary>
        public int WaitTime = 0;
        /// <summary>
        /// Reason the parser is paused. Update sets it from a handler's return code and checks it
        /// in fast-forward to decide whether to press on.
        /// </summary>
        public WaitStopType WaitType = WaitStopType.None;

        /// <summary>
        /// Active frame; StepTo replaces it on calls and StepOut restores it.
        /// </summary>
        private KSStack _curStack = null;
        /// <summary>
        /// _curStorage, _curLabel and _curTag are parse cursors for LoadKSFile, ParseLabel and
        /// ParseTag. _curStorage is also the storage that an empty storage argument to StepIn
        /// refers to, and runTag reuses _curLabel as the macro label being recorded.
        /// </summary>
        private KSStorage _curStorage = null;
        private KSLabel _curLabel = null;
        private KSTag _curTag = null;

        /// <summary>
        /// Each macro body is a label in this storage, keyed by the macro name.
        /// </summary>
        public static KSStorage AllMacros = new KSStorage();
        /// <summary>
        /// One KSElm of call arguments per active macro call. GetElm reads the top entry to resolve
        /// %name values, and endmacro pops it.
        /// </summary>
        public static List<KSElm> MacroParamStack = new List<KSElm>();

        /// <summary>
        /// Parsed files keyed by the path passed to LoadKSFile, so each file is read and parsed
        /// once.
        /// </summary>
        private Dictionary<string, KSStorage> _storages = new Dictionary<string, KSStorage>();
        private List<KSStack> _callStack = new List<KSStack>();

        DateTime lastDateTime;

        /// <summary>
        /// True between a macro tag and its endmacro. While it is set, runTag copies tags into the
        /// macro label instead of running them.
        /// </summary>
        private bool _macroRegisting = false;

        #region skip
        public bool SkipEnabled = true;
        public bool IsSkip = false;

        public delegate int AVGCommond(KSElm elm);

        public class AVGCommondObject
        {
            public AVGCommond Commond;
            public KSElm elm;
            public int sortIndex;
        }

        /// <summary>
        /// Pending skip commands keyed by the two names of AddSkipCommond joined together, so a
        /// repeated pair replaces or merges the earlier entry.
        /// </summary>
        public Dictionary<string, AVGCommondObject> SkipCommonds = new Dictionary<string, AVGCommondObject>();

        private bool _isFastForward = false;
        /// <summary>
        /// Setting true makes Unity run at ten times speed. This shortens WaitTime countdowns in
        /// Update, which uses the scaled Time.deltaTime, and speeds up Action updates, which
        /// multiply by Time.timeScale.
        /// </summary>
        public bool IsFastForward
        {
            get { return _isFastForward; }
            set
            {
                Utils.Log("[IsFastForward]" + value);

                if (value == true)
                {
                    Time.timeScale = 10;
                } else
                    Time.timeScale = 1;

                _isFastForward = value;
            }
        }

        /// <summary>
        /// Drops the shown text, arms a 1 ms wait so Update resumes on the next frame, marks IsSkip
        /// and forwards a touch to the stage.
        /// </summary>
        public void SkipToNextStep()
        {
            UI.Dialog.ClearText();

            WaitTime = 1;
            IsSkip = true;

            UI.Stage.OnAvgTouched();
        }

        public int _skipIndex = 0;
        /// <summary>
        /// Registers a command for ExecSkipCommond and stamps it with the next _skipIndex, so it
        /// runs after everything added before it. With merge set and an existing entry, the new
        /// parameters are merged into the old KSElm and the entry moves to the latest position,
        /// keeping its original handler. For example, adding A, then B, then A with merge gives the
        /// order B, A.
        /// </summary>
        public void AddSkipCommond(string name, string name2, AVGCommond handle, KSElm elm, bool merge = false)
        {
            if (merge && SkipCommonds.ContainsKey(name + name2))
            {
                SkipCommonds[name + name2].elm.Merge(elm);
                SkipCommonds[name + name2].sortIndex = _skipIndex;
            }
            else
            {
                AVGCommondObject obj = new AVGCommondObject();
                obj.Commond = handle;
                obj.elm = elm;
                obj.sortIndex = _skipIndex;
                SkipCommonds[name + name2] = obj;
            }
            _skipIndex++;
        }

        static Comparison<AVGCommondObject> BySortIndex = new Comparison<AVGCommondObject>((a, b) => { return a.sortIndex.CompareTo(b.sortIndex); });
        /// <summary>
        /// Runs every recorded command in ascending sortIndex order; the dictionary keeps no order,
        /// hence the copy and the sort. The counter restarts at zero, but SkipCommonds is not
        /// cleared here.
        /// </summary>
        public void ExecSkipCommond()
        {
            _skipIndex = 0;
            List<AVGCommondObject> val = new List<AVGCommondObject>();
            foreach (KeyValuePair<string, AVGCommondObject> item in SkipCommonds)
            {
                val.Add(item.Value);
            }
            val.Sort(BySortIndex);
            for (int i = 0; i < val.Count; i++)
            {
                val[i].Commond(val[i].elm);
            }
        }
        #endregion

        /// <summary>
        /// Moves the current frame to the following tag and schedules it. A positive delay waits
        /// that many milliseconds; otherwise the 1 ms wait makes Update run it on the next frame.
        /// </summary>
        public void DoNextTag(int delay = 0)
        {
            _curStack.Tag = NextTag();

            WaitType = WaitStopType.None;
            if (delay > 0)
            {
                WaitTime = delay;
            }
            else
            {
                WaitTime = 1;
            }

            lastDateTime = DateTime.Now;
        }

        public void Skip()
        {
            WaitTime = 1;
            lastDateTime = DateTime.Now;
        }

        /// <summary>
        /// Returns from a call. Given a storage or label, it is a plain jump that also discards
        /// every saved frame, and it returns -2. Without them it pops the last saved frame, whose
        /// Tag is still the tag that made the call, and NextTag moves past that tag so execution
        /// resumes right after it. An empty stack logs and returns -2.
        /// </summary>
        public int StepOut(string storage = "", string label = "")
        {
            if (storage != string.Empty || label != string.Empty)
            {
                StepIn(storage, label);
                _callStack.Clear();
                return -2;
            }
            else
            {
                if (_callStack.Count == 0)
                {
                    Utils.Log("call stack error.");
                    return -2;
                }

                _curStack = _callStack[_callStack.Count - 1];
                _callStack.RemoveAt(_callStack.Count - 1);
                _curStack.Label.print();
                _curStack.Tag = NextTag();
            }

            return -1;
        }

        /// <summary>
        /// Jumps to a label and loads the storage if one is named. An empty storage means the
        /// current one, and an empty label means $_DEF_, the implicit label LoadKSFile puts at the
        /// top of every file. A missing label raises a translated alert and returns -2; success
        /// sets a 1 ms wait and returns -1.
        /// </summary>
        public int StepIn(string storage, string label, bool iscall = false)
        {
            KSStorage nextStorage = null;

            if (storage == string.Empty)
            {
                nextStorage = _curStorage;
            }
            else
            {
                nextStorage = LoadKSFile(storage);
            }

            if (nextStorage == null)
            {
                Utils.Log("jump to storage:" + storage + " faild");
                return -2;
            }

            KSLabel nextLabel = null;

            if (label == string.Empty)
            {
                label = "$_DEF_";
            }

            if (nextStorage.allLabels.ContainsKey(label))
            {
                nextLabel = nextStorage.allLabels[label];
            }
            else
            {
                AlertHelper.Open(TextConfig.Tr(10102028, label), null);
                return -2;
            }

            // A cached storage is returned without touching _curStorage, so this assignment is
            // what makes it current.
            _curStorage = nextStorage;

            StepTo(nextStorage, nextLabel, iscall);

            WaitTime = 1;
            lastDateTime = DateTime.Now;
            return -1;
        }

        /// <summary>
        /// Points the frame at the first tag of label. For a call, the current frame is pushed onto
        /// _callStack and a fresh one is started; otherwise the current frame object is reused. An
        /// empty label leaves Tag null, so NextTag falls through to the following label.
        /// </summary>
        void StepTo(KSStorage storage, KSLabel label, bool iscall)
        {
            if (iscall)
            {
                if (_curStack == null)
                {
                    Utils.Log("wrong call stack");
                }

                _callStack.Add(_curStack);

                _curStack = new KSStack();
            }

            if (_curStack == null)
            {
                _curStack = new KSStack();
            }

            _curStack.Storage = storage;
            _curStack.Label = label;
            _curStack.Label.print();
            if (label.allTags.Count > 0)
            {
                _curStack.Tag = label.allTags[0];
            }
            else
            {
                _curStack.Tag = null;
            }
        }

        /// <summary>
        /// Parses a script file into labels and tags and caches it. Each line is trimmed, which
        /// also drops carriage returns. Blank lines and lines starting with // or ; are ignored, *
        /// lines start a label, @ lines hold a single tag, and any other line is text with inline
        /// [tag] tags. Empty text or any parse failure returns null and leaves the file uncached.
        /// </summary>
        public KSStorage LoadKSFile(string path)
        {
            if (_storages.ContainsKey(path))
            {
                return _storages[path];
            }

            var buffer = Loader.GetText(path + ".txt");
            if (string.IsNullOrEmpty(buffer))
            {
                Utils.LogError(new string[] { string.Concat("Open ", path, " faild.") });
                return null;
            }

            _curStorage = new KSStorage();
            _curStorage.fullPath = path;
            _curStorage.fileName = path;

            // Tags before the first * line belong to this unnamed $_DEF_ label, the target of
            // StepIn with an empty label.
            _curLabel = new KSLabel();
            _curLabel.hasName = false;
            _curLabel.key = "$_DEF_";
            _curLabel.isMacro = false;
            _curStorage.addLabel(_curLabel);

            _curTag = null;

            string[] lines = buffer.Split('\n');

            int l = 0;
            foreach (string line in lines)
            {
                l++;

                string _line = line.Trim();
                if (_line.Length == 0)
                {
                    continue;
                }

                if (_line.Length > 1 && _line[0] == '/' && _line[1] == '/')
                {
                    continue;
                }

                if (_line[0] == ';')
                {
                    continue;
                }

                if (_line[0] == '*')
                {
                    if (false == ParseLabel(_line))
                        return null;
                }
                else if (_line[0] == '@')
                {
                    if (false == ParseTag(_line.Substring(1), l))
                        return null;
                }
                else
                {
                    // Splits a text line into tokens: a bracketed run [..] becomes a tag, [[ is an
                    // escaped [, and every other character is its own token. A [ that never closes
                    // matches nothing and is dropped. For example, Hi[p] gives H, i and the tag p.
                    MatchCollection matchs = Regex.Matches(_line, @"\[[^\[]+\]|\[[^\[]\]|[^\[]|\[\[");
                    foreach (Match mtag in matchs)
                    {
                        string value = mtag.Groups[0].Value;
                        // Whitespace characters are discarded, so spaces in text lines never reach
                        // the output.
                        if (value.Length == 0 || value.Trim().Length == 0)
                            continue;

                        if (value.Length > 1 && value != "[[")
                        {
                            if (false == ParseTag(value.Substring(1, value.Length - 2), l))
                                return null;
                        }
                        else
                        {
                            // Each visible character becomes a ch tag with one text parameter,
                            // chained to the previous one through next.
                            KSTag oldTag = _curTag;
                            _curTag = new KSTag();
                            _curTag.line = l;
                            _curTag.name = "ch";
                            KSTagParamValue param = new KSTagParamValue();
                            param.key = "text";
                            if (value == "[[")
                            {
                                param.value = "[";
                            }
                            else
                            {
                                param.value = value;
                            }
                            _curTag.tagParams.Add(param);
                            if (oldTag != null)
                            {
                                oldTag.next = _curTag;
                            }
                            _curLabel.addTag(_curTag);
                        }
                    }
                }
            }

            _storages[path] = _curStorage;

            return _curStorage;
        }

        /// <summary>
        /// Turns a * line into a new label. *start|Chapter One gives key *start, keeping the *, and
        /// name Chapter One; a bare *start gets no name. Labels are chained through nextLabel in
        /// file order, so NextTag can run from one label into the next.
        /// </summary>
        private bool ParseLabel(string l)
        {
            string patternWithText = @"(\*\S+)\s*\|\s*(.*)";
            Match match = Regex.Match(l, patternWithText);
            if (match.Groups.Count <= 1)
            {
                string pattern = @"(\*\S+)";
                match = Regex.Match(l, pattern);
                if (match.Groups.Count <= 1)
                {
                    return false;
                }
            }

            KSLabel oldLabel = _curLabel;
            _curLabel = new KSLabel();
            // Cleared so the first text tag of the new label is not linked onto the previous
            // label's last tag.
            _curTag = null;
            if (match.Groups[2].Length > 0)
            {
                _curLabel.hasName = true;
                _curLabel.name = match.Groups[2].Value;
            }
            _curLabel.key = match.Groups[1].Value;
            _curLabel.isMacro = false;
            if (oldLabel != null)
            {
                oldLabel.nextLabel = _curLabel;
            }
            _curStorage.addLabel(_curLabel);

            return true;
        }

        /// <summary>
        /// Splits a tag into its name and the rest. bg storage=a time=100 gives name bg and the
        /// text storage=a time=100, which ParseTagParams turns into parameters. A tag with nothing
        /// after its name gets no parameters.
        /// </summary>
        private bool ParseTag(string l, int line)
        {
            string pattern = @"\s*(\S+)\s*(.+)*\s*";
            Match match = Regex.Match(l, pattern);
            if (match.Groups.Count <= 1)
            {
                return false;
            }

            _curTag = new KSTag();
            _curTag.line = line;
            _curTag.name = match.Groups[1].Value;

            if (match.Groups.Count > 2)
            {
                if (false == ParseTagParams(match.Groups[2].Value))
                    return false;
            }

            _curLabel.addTag(_curTag);
            return true;
        }

        /// <summary>
        /// Character state machine for key=value parameters: 0 skips space before a key, 1 reads a
        /// key, 2 is space after a key, 3 is space after =, 4 reads a value and 5 reads a default
        /// after |. A key with no value becomes true, so loop fast=1 gives loop=true and fast=1,
        /// and name=%who|nobody gives value %who with default nobody. It returns false only on an
        /// unterminated quote.
        /// </summary>
        private bool ParseTagParams(string l)
        {
            int status = 0;
            KSTagParamValue nowParam = new KSTagParamValue();
            for (int i = 0; i < l.Length; i++)
            {
                string c = l.Substring(i, 1);

                switch (status)
                {
                    case 0:
                        if (Regex.IsMatch(c, @"\S"))
                            status = 1;
                        else
                            continue;

                        // The first non-space character is also the first character of the key, so
                        // state 1 handles it without consuming it again.
                        goto case 1;
                    case 1:
                        if (Regex.IsMatch(c, @"\s")) // key a=1 key b=2
                        {
                            status = 2;
                        }
                        else if (c == "=") //key=1
                        {
                            status = 4;
                        }
                        else
                        {
                            nowParam.key += c;
                        }
                        continue;
                    case 2:
                        if (c == "=") //key =1
                            status = 3;
                        else if (Regex.IsMatch(c, @"\S")) //key bnew={}
                        {
                            // Another word after a key and its spaces means the earlier key was a
                            // bare flag. It is stored as true, and the new character starts the
                            // next key.
                            status = 1;
                            nowParam.value = "true";
                            _curTag.tagParams.Add(nowParam);
                            nowParam = new KSTagParamValue();
                            nowParam.key += c;
                        }
                        continue;
                    case 3:
                        if (!Regex.IsMatch(c, @"\S"))
                            continue;

                        // The first non-space character after = starts the value, so it falls into
                        // state 4.
                        goto case 4;
                    case 4:
                        // Quoted text is copied up to the matching quote of the same kind.
                        // Backslash-n, backslash-t and a double backslash become newline, tab and
                        // backslash; any other escaped character, a quote included, is dropped
                        // without ending the string. Characters after the closing quote are still
                        // appended until whitespace or |.
                        if (c == @"""" || c == @"'")
                        {
                            i++;
                            while (i < l.Length)
                            {
                                if (l[i] == '\\') // n \n , \ \\ ,t \t
                                {
                                    i++;
                                    if (l[i] == 'n')
                                    {
                                        nowParam.value += '\n';
                                    }
                                    else if (l[i] == '\\')
                                    {
                                        nowParam.value += '\\';
                                    }
                                    else if (l[i] == 't')
                                    {
                                        nowParam.value += '\t';
                                    }
                                }
                                else if (l[i] == c[0])
                                {
                                    break;
                                }
                                else
                                {
                                    nowParam.value += l[i];
                                }
                                i++;
                            }
                            // Reaching the end without the closing quote fails the whole file.
                            if (i == l.Length)
                            {
                                return false;
                            }
                        }
                        else if (Regex.IsMatch(c, @"\s"))
                        {
                            // Whitespace ends the value, stores the parameter and returns to state
                            // 0.
                            status = 0;
                            _curTag.tagParams.Add(nowParam);
                            nowParam = new KSTagParamValue();
                        }
                        else if (c == "|")
                        {
                            // | switches to reading the default that GetElm uses when a macro
                            // argument is empty.
                            status = 5;
                        }
                        else
                        {
                            nowParam.value += c;
                        }
                        continue;
                    case 5:
                        if (c == @"""" || c == @"'")
                        {
                            i++;
                            while (i < l.Length)
                            {
                                if (l[i] == '\\') // n \n , \ \\ ,t \t
                                {
                                    i++;
                                    if (l[i] == 'n')
                                    {
                                        nowParam.def += '\n';
                                    }
                                    else if (l[i] == '\\')
                                    {
                                        nowParam.def += '\\';
                                    }
                                    else if (l[i] == 't')
                                    {
                                        nowParam.def += '\t';
                                    }
                                }
                                else if (l[i] == c[0])
                                {
                                    break;
                                }
                                else
                                {
                                    nowParam.def += l[i];
                                }
                                i++;
                            }
                            if (i == l.Length)
                            {
                                return false;
                            }
                        }
                        else if (Regex.IsMatch(c, @"\s"))
                        {
                            status = 0;
                            _curTag.tagParams.Add(nowParam);
                            nowParam = new KSTagParamValue();
                        }
                        else
                        {
                            nowParam.def += c;
                        }
                        continue;
                }
            }

            // Stores the parameter still open at the end of the text; one left in state 1 or 2 had
            // no = and becomes true. A value that ended in state 0 was already stored and left an
            // empty key, so it is not added twice.
            if (nowParam.key.Length > 0) //处理  key==1|123
            {
                if (status == 1 || status == 2)
                    nowParam.value = "true";
                _curTag.tagParams.Add(nowParam);
            }
            return true;
        }

        /// <summary>
        /// Runs the current tag and returns a code: 0 to run the next tag at once, a positive
        /// number of milliseconds to wait, or a negative code that Update casts to WaitStopType.
        /// Its own -2 marks the end of the script or a nested macro. Macro definitions are recorded
        /// rather than run, and macro calls push their arguments and enter the body as a call.
        /// </summary>
        private int runTag()
        {
            KSTag nextTag = _curStack.Tag;
            if (nextTag == null)
            {
                nextTag = NextTag();
                if (nextTag == null)
                {
                    return -2;
                }
            }

            nextTag.print();

            // A macro tag starts recording: later tags go into a new AllMacros label named by the
            // name parameter until endmacro. Returning 0 keeps Update's loop going, so recording
            // uses no frames.
            if (nextTag.name == "macro")
            {
                if (_macroRegisting == true)
                {
                    Utils.Log("macro nested.");
                    return -2;
                }

                _curLabel = new KSLabel();
                _curLabel.key = nextTag.getValue("name");
                _curLabel.isMacro = true;
                AllMacros.addLabel(_curLabel);
                _macroRegisting = true;
                return 0;
            }

            if (_macroRegisting == true)
            {
                // The endmacro tag is recorded too; when the macro runs, it is what returns
                // control to the caller.
                _curLabel.addTag(nextTag);
                if (nextTag.name == "endmacro")
                {
                    _macroRegisting = false;
                }
                return 0;
            }

            // Reached only while running a macro body. It pops that call's arguments and resumes
            // the caller after the call tag.
            if (nextTag.name == "endmacro")
            {
                MacroParamStack.RemoveAt(MacroParamStack.Count - 1);
                StepOut();
                return -1;
            }

            // Any tag whose name matches a recorded macro is a call: its parameters become the
            // argument frame, and the body runs in a new stack frame.
            KSLabel macro = AllMacros.getLabel(nextTag.name);
            if (macro != null)
            {
                MacroParamStack.Add(GetElm(nextTag));
                StepTo(AllMacros, macro, true);

                return -1;
            }
            else
            {
                return Handlers.Handler.Exec(nextTag.name, GetElm(nextTag));
            }
        }

        /// <summary>
        /// Moves the frame to the tag that runs next. With a current tag it follows next; with none
        /// it moves to the following label in the nextLabel chain and takes its first tag. A null
        /// result on either path recurses, which skips empty labels and steps past a finished
        /// label, until a tag is found or the chain ends with null.
        /// </summary>
        private KSTag NextTag()
        {
            KSTag nextTag = _curStack.Tag;
            if (nextTag == null)
            {
                KSLabel nextLabel = _curStack.Label;
                if (nextLabel.nextLabel == null)
                {
                    return null;
                }
                _curStack.Label = nextLabel.nextLabel;
                if (_curStack.Label == null)
                {
                    _curStack.Tag = null;
                    return null;
                }
                _curStack.Label.print();

                if (_curStack.Label.allTags.Count > 0)
                {
                    _curStack.Tag = _curStack.Label.allTags[0];
                    nextTag = _curStack.Tag;
                }
                else
                {
                    nextTag = _curStack.Tag = null;
                }
            }
            else
            {
                nextTag = _curStack.Tag = nextTag.next;
            }

            if (nextTag == null)
            {
                return NextTag();
            }
            else
            {
                return nextTag;
            }
        }

        /// <summary>
        /// Per-frame driver. WaitTime drops by the frame's scaled time in milliseconds, about 16 at
        /// 60 fps or about 166 in fast-forward. When it reaches zero, runTag runs tags back to back
        /// while they return 0, and the first nonzero code sets the next wait.
        /// </summary>
        public void Update()
        {
            if (WaitTime > 0)
            {
                WaitTime -= (int)(Time.deltaTime * 1000);
                if (WaitTime <= 0)
                {
                    // In fast-forward, a pause for a touch or a page clear is answered with a
                    // simulated touch instead of running tags.
                    if (IsFastForward)
                    {
                        if (WaitType == WaitStopType.WaitClearPage || WaitType == WaitStopType.WaitNoClearPage || WaitType == WaitStopType.WaitTouch)
                        {
                            UI.Stage.OnAvgTouched();
                            return;
                        }
                    }

                    WaitType = WaitStopType.None;
                    WaitTime = 0;
                    int t = runTag();
                    while (t == 0)
                    {
                        WaitType = WaitStopType.None;

                        _curStack.Tag = NextTag();
                        t = runTag();
                    }

                    // A positive code is a timed wait. The tag that returned it is passed, so the
                    // following tag runs when the wait ends; for example, a handler returning 500
                    // pauses for about half a second of scaled time.
                    if (t > 0)
                    {
                        WaitType = WaitStopType.WaitTime;
                        _curStack.Tag = _curStack.Tag.next;
                        WaitTime = t;
                    }
                    else
                    {
                        // A negative code leaves WaitTime at or below zero, so Update stays idle
                        // until something re-arms it. Only WaitJump re-arms it here, with 1 ms,
                        // and in fast-forward WaitTouch and WaitClearPage do, with 100 ms.
                        WaitTime = t;
                        WaitType = (WaitStopType)t;
                        switch (WaitType)
                        {
                            case WaitStopType.WaitJump:
                                lastDateTime = DateTime.Now;
                                WaitTime = 1;
                                break;
                            case WaitStopType.AllStop:

                                break;
                            case WaitStopType.AutoNext:
                                break;
                            case WaitStopType.WaitTouch:
                            case WaitStopType.WaitClearPage:
                                if (IsFastForward)
                                {
                                    lastDateTime = DateTime.Now;
                                    WaitTime = 100;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a handler's arguments from a tag's parameters. Inside a macro body, a value
        /// starting with % is looked up in the latest call's arguments, falling back to the |
        /// default when that argument is missing or empty. Calling greet who=Ann makes
        /// text=%who|someone yield Ann, and calling greet alone yields someone. Later parameters
        /// with the same key overwrite earlier ones.
        /// </summary>
        public static KSElm GetElm(KSTag tag)
        {
            KSElm pDate = new KSElm();
            if (tag.label.isMacro)
            {
                KSElm args = MacroParamStack[MacroParamStack.Count - 1];

                for (int j = 0, c = tag.tagParams.Count; j < c; j++)
                {
                    KSTagParamValue param = tag.tagParams[j];
                    if (!string.IsNullOrEmpty(param.value) && param.value[0] == '%')
                    {
                        string val = args.String(param.value.Substring(1));
                        if (val == string.Empty)
                        {
                            pDate.data[param.key] = param.def;
                        }
                        else
                        {
                            pDate.data[param.key] = val;
                        }
                    }
                    else
                    {
                        pDate.data[param.key] = param.value;
                    }
                }
            }
            else
            {
                for (int j = 0, c = tag.tagParams.Count; j < c; j++)
                {
                    KSTagParamValue param = tag.tagParams[j];
                    pDate.data[param.key] = param.value;
                }
            }

            return pDate;
        }
    }
}
