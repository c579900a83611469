namespace Zaldato.DataModel.Enums
{
    // Summary:
    //     Qr码状态
    public enum QRCodeStatus
    {
        // Summary:
        //     错误信息
        Error=0,
        // Summary:
        //     请求
        Request = 1,
        // Summary:
        //     成功
        Success = 2,
        // Summary:
        //     请求无效
        Invalid = 3,
        // Summary:
        //     确认
        Confirm = 4,
        // Summary:
        //     网络错误
        NetworkError = 5
    }
}
