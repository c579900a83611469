/*
 * Carries an error key and an extra stack trace as plain fields.
 */
namespace Zaldato.DataModel.Models
{
    public class ZaldatoLogData
    {
        public string ErrorKey;
        public string AdditionalStackTrace;
    }
}
