/*
 * Base for statistics records; the constructor stores the subclass's getTitle result in title.
 */
namespace setting
{
 /*
  * 配置统计的基类
  */
    public abstract class StatData
    {
        public string title;

        public StatData()
        {
            title = getTitle();
        }

        protected abstract string getTitle();
    }
}
