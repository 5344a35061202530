/*
 * Receives native SDK results as JSON strings in _Callback, decodes them and dispatches to the
 * handlers registered for the function name in the payload. Several handlers per name combine into
 * one multicast delegate. The numeric status chooses which RespState the handlers receive: Begin,
 * Success, Fail or Cancel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DrariRo.ChannelSDK {
    public class LanraLorListener:MonoBehaviour{

        public delegate void ChannelEventHandler (RespState state,ChannelType type,Hashtable data);
        
        /// <summary>
        /// Maps a function name to its combined delegate. The entry is removed when its last
        /// handler goes, so a missing key means no listeners.
        /// </summary>
        private Dictionary<string, ChannelEventHandler> mFunCallbackDict = new Dictionary<string, ChannelEventHandler>();

        public void AddListener(string funName,ChannelEventHandler listener)
        {
            if (funName == null || listener == null){
                return;
            }
            ChannelEventHandler handler = null;
            // A null entry is stored first because += on the indexer reads the key, which would
            // throw for a missing name.
            if (!mFunCallbackDict.TryGetValue(funName,out handler))
            {
                mFunCallbackDict[funName] = handler;
            }
            // Adding the same listener twice makes it run twice per callback.
            mFunCallbackDict[funName] += listener;
        }
        public void RemoveListener(string funName, ChannelEventHandler listener)
        {
            if (funName == null || listener == null){
                return;
            }
            ChannelEventHandler handler = null;
            if (mFunCallbackDict.TryGetValue(funName, out handler))
            {
                // Removes the last matching occurrence. If the chain becomes empty, the key is
                // dropped.
                handler -= listener;
                if (handler == null) {
                    mFunCallbackDict.Remove(funName);
                } else {
                    mFunCallbackDict[funName] = handler;
                }
            }
        }
        ///
        /// android  只有一个结果回调函数，需要通过回调参数区分，业务那个功能回调响应
        ///
        void _Callback(string data) {
            if (data == null)
            {
                return;
            }
            Utils.Log("_Callback:  "+data);
            // Null input or an empty decoded object is ignored.
            Hashtable jsonData = (Hashtable)MiniJSON.jsonDecode(data);
            if (jsonData == null || jsonData.Count<=0)
            {
                return;
            }
            // Convert.ToInt32 turns a missing value into 0, so a payload without "status" is
            // treated as Begin, and a missing "funcID" becomes an empty name.
            int tag = Convert.ToInt32(jsonData["status"]);
            ChannelType platformType = (ChannelType)Convert.ToInt32(jsonData["channel"]);
            string funcName = Convert.ToString(jsonData["funcID"]);
            // For example, {"status":1,"funcID":"login","res":{...}} calls the "login" handlers
            // with Success and the res table. Statuses outside 0 to 3 are ignored.
            switch(tag){
                case 0://开始
                    OnBegin(platformType,funcName);
                    break;
                case 1://完成
                {
                    // "res" must decode to a JSON object or be absent (null). Anything else fails
                    // this cast.
                    Hashtable res = (Hashtable)jsonData["res"];
                    OnComplete(platformType,funcName,res);
                    break;
                }
                case 2://异常
                {
                    Hashtable res = (Hashtable)jsonData["res"];
                    OnError(platformType,funcName,res);
                    break;
                }
                case 3://取消
                    OnCancel(platformType,funcName);
                    break;
            }
        }
        /// <summary>
        /// Begin and Cancel always pass null data, so handlers must accept null.
        /// </summary>
        protected void OnBegin(ChannelType platform,string funcName){
            ChannelEventHandler handler = null;
            if (mFunCallbackDict.TryGetValue(funcName, out handler))
            {
                handler(RespState.Begin,platform, null);
            }
        }
        protected void OnComplete(ChannelType platform,string funcName,Hashtable res){
            ChannelEventHandler handler = null;
            if (mFunCallbackDict.TryGetValue(funcName, out handler))
            {
                handler(RespState.Success, platform, res);
            }
        }
        /// <summary>
        /// The error payload reaches handlers as Fail with the res table.
        /// </summary>
        protected void OnError(ChannelType platform,string funcName,Hashtable throwable){
            ChannelEventHandler handler = null;
            if (mFunCallbackDict.TryGetValue(funcName, out handler))
            {
                handler(RespState.Fail, platform, throwable);
            }
        }
        protected void OnCancel(ChannelType platform,string funcName){
            ChannelEventHandler handler = null;
            if (mFunCallbackDict.TryGetValue(funcName, out handler))
            {
                handler(RespState.Cancel, platform, null);
            }
        }
    }
}
