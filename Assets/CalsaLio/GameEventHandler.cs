using System;

namespace CalsaLio
{
    /// <summary>
    /// 游戏事件函数。
    /// </summary>
    /// <param name="sender">事件源。</param>
    [Obsolete("Game event handler is out of date")]
    public delegate void GameEventHandler(object sender);
}
