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
        }

        public void Register(string name, TagHandler handler)
        {
            _handlers[name] = handler;
        }

        public int Exec(string name, KSElm elm)
        {
            TagHandler handler;
            if (_handlers.TryGetValue(name, out handler))
            {
                return handler(elm);
            }
            Utils.Log("unknown tag:" + name);
            return 0;
        }

        private static bool Skipping
        {
            get { return SkipToStop || Config.Parser.IsSkip; }
        }

        private static int Stop(WaitStopType type)
        {
            SkipToStop = false;
            return (int)type;
        }

        int Ch(KSElm elm)
        {
            bool skip = Skipping;
            if (UI.Dialog.PushText(elm.String("text"), skip))
            {
                return Stop(WaitStopType.WaitNoClearPage);
            }
            return skip ? 0 : (int)(UI.Dialog.Delay * 1000);
        }

        int R(KSElm elm)
        {
            if (UI.Dialog.ChangeLine())
            {
                return Stop(WaitStopType.WaitNoClearPage);
            }
            return 0;
        }

        int L(KSElm elm)
        {
            return Stop(WaitStopType.WaitTouch);
        }

        int P(KSElm elm)
        {
            return Stop(WaitStopType.WaitClearPage);
        }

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

        int FreeImage(KSElm elm)
        {
            UI.Stage.FreeImage();
            return 0;
        }
    }
}
