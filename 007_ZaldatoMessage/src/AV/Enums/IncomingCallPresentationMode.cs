namespace Zaldato.Message.AV.Enums
{
    ///<summary>
    ///来电展示方式
    ///</summary>
    public enum IncomingCallPresentationMode
    {
        ///<summary>
        ///无
        ///</summary>
        None = 0,

        ///<summary>
        ///通知窗口
        ///</summary>
        NotifyWindow = 1,

        ///<summary>
        ///来电横幅
        ///</summary>
        CallBanner = 2
    }
}
