namespace Zaldato.ZalteLio.Modules
{
    /// <summary>
    /// 事件列表
    /// </summary>
    public interface IEventTracking
    {
        #region 图片加载
        /// <summary>
        /// 加载之前图片使用程序默认的图片大小
        /// </summary>
        void OnLoadPhotoBefore();

        /// <summary>
        /// 加载之前图片使用显示图片大小
        /// </summary>
        void OnLoadPhotoStart();

        /// <summary>
        /// 显示图片--正常开始
        /// </summary>
        void OnLoadPhotoEnd();

        /// <summary>
        /// 显示图片--失败
        /// </summary>
        void OnLoadPhotoAfter();
        /// <summary>
        /// 图片加载，使用默认的图片，由于所传的路径为空，或者不存在
        /// </summary>
        void OnLoadDefault();

        /// <summary>
        /// 加载图片成功
        /// </summary>
        void OnLoadSuccess();

        #endregion

    }
}
