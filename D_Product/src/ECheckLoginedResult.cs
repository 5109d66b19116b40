using Lorrenia.BizComponents;
using Lorrenia.GUI.Controls;

namespace D_Product
{
	/// <summary>客户端检查在线结果</summary>
	public enum ECheckLoginedResult
    {
        /// <summary>已登录</summary>
        Logined,
        
        /// <summary>未登录</summary>
        Logouted,
        
        /// <summary>已断开连接</summary>
        Disconnected,
        
        /// <summary>已超时</summary>
        Timeout
    }
}
