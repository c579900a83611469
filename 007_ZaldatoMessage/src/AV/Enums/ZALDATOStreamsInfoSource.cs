namespace Zaldato.Message.AV.Enums
{
    ///<summary>
    ///流信息来源
    ///</summary>
    public enum ZALDATOStreamsInfoSource
    {
        ///<summary>
        ///分发
        ///</summary>
        ZALDATOStreamsInfoSource_Dispatch = 1,

        ///<summary>
        ///频道
        ///</summary>
        ZALDATOStreamsInfoSource_Channel = 2,

        ///<summary>
        ///频道推送
        ///</summary>
        ZALDATOStreamsInfoSource_Channel_Push = 3
    }
}
