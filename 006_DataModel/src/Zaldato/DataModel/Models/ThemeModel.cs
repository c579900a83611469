namespace Zaldato.DataModel.Models
{
    /// <summary>
    /// A plain key and value pair, not a BaseModel like the other models.
    /// </summary>
    public class ThemeModel
    {
        private string _themeKey;
        private string _themeValue;
    }
}
