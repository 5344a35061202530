/*
 * Runs story script tags. Exec finds the tag name in a table filled by the constructor and returns
 * the handler's int to the caller. Text tags build the current line in _line while pushing it to
 * UI.Dialog, and l, p and name flush that line into History together with its speaker. Each
 * stopping handler goes through Stop, which ends skip-to-stop mode, so a skip lasts only until the
 * next stop. Jump, call and return defer to the shared Config.Parser.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AVG
{
    // 剧本标签的执行
    // 返回值: 0 继续下一个标签, >0 等待的毫秒数, <0 WaitStopType
    public class Handlers
    {
        public static Handlers Handler = new Handlers();

        public static bool SkipToStop = false;      // 点击后跳过等待直到下一个停止点
        public static string story_tips = string.Empty;
        public static bool IsTest = false;
        public static bool ChildHood = false;

        public delegate int TagHandler(KSElm elm);

        private Dictionary<string, TagHandler> _handlers = new Dictionary<string, TagHandler>();

        // 当前说话人与正在读的这句, 读完(l/p)记进回顾
        private static string _speaker = string.Empty;
        private static System.Text.StringBuilder _line = new System.Text.StringBuilder();

        public Handlers()
        {
            _handlers["ch"] = Ch;
            _handlers["r"] = R;
            _handlers["l"] = L;
            _handlers["p"] = P;
            _handlers["pn"] = Pn;
            _handlers["cm"] = Cm;
            _handlers["er"] = Cm;
            _handlers["s"] = S;
            _handlers["wait"] = Wait;
            _handlers["jump"] = Jump;
            _handlers["call"] = Call;
            _handlers["return"] = Return;
            _handlers["bg"] = Bg;
            _handlers["cg"] = Cg;
            _handlers["name"] = Name;
            _handlers["font"] = Font;
            _handlers["resetfont"] = ResetFont;
            _handlers["tips"] = Tips;
            _handlers["freeimage"] = FreeImage;
            _handlers["role"] = Role;
            _handlers["nickname"] = NickName;
        }

        /// <summary>
        /// 新剧情开始: 清掉上一段剧情的说话人、未读完的句子与跳过提示
        /// </summary>
        public static void Reset()
        {
            _speaker = string.Empty;
            _line.Length = 0;
            story_tips = string.Empty;
            SkipToStop = false;
        }

        public void Register(string name, TagHandler handler)
        {
            // Uses assignment rather than Add, so registering an existing name such as "ch"
            // replaces the built-in handler.
            _handlers[name] = handler;
        }

        public int Exec(string name, KSElm elm)
        {
            TagHandler handler;
            if (_handlers.TryGetValue(name, out handler))
            {
                return handler(elm);
            }
            // An unknown tag is logged and returns 0, so the script moves on past it.
            Utils.Log("unknown tag:" + name);
            return 0;
        }

        private static bool Skipping
        {
            // True while skip-to-stop is set or the parser itself is skipping; ch and wait then
            // return 0 instead of a delay.
            get { return SkipToStop || Config.Parser.IsSkip; }
        }

        private static int Stop(WaitStopType type)
        {
            // Clearing the flag here means a skip-to-stop never runs past the first stopping tag.
            SkipToStop = false;
            return (int)type;
        }

        // 读完的一句记进回顾: 头像为说话人的头像(旁白为空), 台词前带说话人名
        private static void AddHistory()
        {
            // With nothing pending, for example two l tags in a row, no history entry is added.
            if (_line.Length == 0)
            {
                return;
            }
            string icon = null;
            string text = _line.ToString();
            if (_speaker != string.Empty)
            {
                // The speaker is looked up in enemy info to find a head icon. If the config or the
                // icon is missing, the entry gets no icon but still gets the name prefix, so
                // speaker A with line hello becomes "A：hello".
                EnemyInfoConfig config = EnemyInfoConfig.GetConfigByName(_speaker);
                ResourcesConfig res = config != null ? ResourcesConfig.Get(config.resource_id) : null;
                if (res != null && !string.IsNullOrEmpty(res.icon))
                {
                    icon = "Icon/Head/" + res.icon;
                }
                text = _speaker + "：" + text;
            }
            History.Add(icon, text, string.Empty);
            _line.Length = 0;
        }

        int Ch(KSElm elm)
        {
            _line.Append(elm.String("text"));
            bool skip = Skipping;
            // If PushText returns true, the script stops without clearing the page. Otherwise the
            // per-character delay is returned in milliseconds, for example Delay 0.05 gives 50, or
            // 0 while skipping.
            if (UI.Dialog.PushText(elm.String("text"), skip))
            {
                return Stop(WaitStopType.WaitNoClearPage);
            }
            return skip ? 0 : (int)(UI.Dialog.Delay * 1000);
        }

        int R(KSElm elm)
        {
            _line.Append('\n');
            if (UI.Dialog.ChangeLine())
            {
                return Stop(WaitStopType.WaitNoClearPage);
            }
            return 0;
        }

        int L(KSElm elm)
        {
            AddHistory();
            return Stop(WaitStopType.WaitTouch);
        }

        int P(KSElm elm)
        {
            AddHistory();
            return Stop(WaitStopType.WaitClearPage);
        }

        /// <summary>
        /// Unlike l and p, pn stops without flushing, so the text that follows joins the same
        /// history entry.
        /// </summary>
        int Pn(KSElm elm)
        {
            return Stop(WaitStopType.WaitNoClearPage);
        }

        int Cm(KSElm elm)
        {
            UI.Dialog.ClearText();
            return 0;
        }

        int S(KSElm elm)
        {
            return Stop(WaitStopType.AllStop);
        }

        int Wait(KSElm elm)
        {
            if (Skipping)
            {
                return 0;
            }
            return elm.Int("time");
        }

        int Jump(KSElm elm)
        {
            // Returns the parser's result directly, such as WaitJump to continue or AllStop when
            // the jump fails.
            return Config.Parser.StepIn(elm.String("storage"), elm.String("target"));
        }

        int Call(KSElm elm)
        {
            return Config.Parser.StepIn(elm.String("storage"), elm.String("target"), true);
        }

        int Return(KSElm elm)
        {
            return Config.Parser.StepOut(elm.String("storage"), elm.String("target"));
        }

        int Bg(KSElm elm)
        {
            UI.Stage.SetBackground(elm.String("storage"));
            return 0;
        }

        int Cg(KSElm elm)
        {
            UI.Stage.SetCG(elm.String("storage"));
            return 0;
        }

        int Name(KSElm elm)
        {
            string name = elm.String("text");
            // The pending line is flushed before _speaker changes, so it is recorded under the
            // previous speaker.
            AddHistory();
            _speaker = name;
            // An empty name hides the name frame, and the history entries that follow carry no
            // speaker prefix.
            UI.Dialog.NameFrame.SetActiveEx(name != string.Empty);
            UI.Dialog.NameLabel.text = name;
            return 0;
        }

        int Font(KSElm elm)
        {
            if (!elm.isVoid("size"))
            {
                UI.Dialog.SetFontSize(elm.Int("size"));
            }
            if (!elm.isVoid("color"))
            {
                // Accepts #RRGGBB, 0xRRGGBB or bare hex; the rest must be hex digits, or
                // Convert.ToInt32 throws. For example "#FF8000" gives 0xFF8000, so red is 255/255
                // = 1, green is 128/255 ≈ 0.5 and blue is 0.
                string hex = elm.String("color").TrimStart('#');
                if (hex.StartsWith("0x"))
                {
                    hex = hex.Substring(2);
                }
                int rgb = System.Convert.ToInt32(hex, 16);
                UI.Dialog.SetFontColor(new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f));
            }
            if (!elm.isVoid("italic"))
            {
                UI.Dialog.SetFontItalic(elm.Boolen("italic"));
            }
            if (!elm.isVoid("bold"))
            {
                UI.Dialog.SetFontBold(elm.Boolen("bold"));
            }
            return 0;
        }

        int ResetFont(KSElm elm)
        {
            UI.Dialog.ResetFont();
            return 0;
        }

        int Tips(KSElm elm)
        {
            story_tips = elm.String("text");
            return 0;
        }

        // 角色立绘: [role name=角色名(enemy_info.enemy_name) evo=0/1] 显示, [role name=角色名 hide] 移除
        int Role(KSElm elm)
        {
            string name = elm.String("name");
            // hide is checked first, so removing a role needs no config entry.
            if (elm.Boolen("hide"))
            {
                AVGObjectManager.I.RemoveItem(name);
                return 0;
            }
            EnemyInfoConfig config = EnemyInfoConfig.GetConfigByName(name);
            if (config == null)
            {
                Utils.LogError("AVG: no role " + name);
                return 0;
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(UI.Stage.transform, false);
            Live2DRole role = go.AddComponent<Live2DRole>();
            // AddItem destroys any object already stored under this name, so showing the same role
            // again replaces it. evo defaults to 1 when absent.
            AVGObjectManager.I.AddItem(name, go);
            config.UpdateLive2D(role, elm.Int("evo", 1));
            return 0;
        }

        // 新玩家起名: 打开起名界面, 起名进入游戏后由 NickNameView.__IntoGameSuccess 接着往下读
        int NickName(KSElm elm)
        {
            ViewController.Navigation.OpenViewAsync<NickNameView>(false);
            return Stop(WaitStopType.AutoNext);
        }

        int FreeImage(KSElm elm)
        {
            UI.Stage.FreeImage();
            return 0;
        }
    }
}
