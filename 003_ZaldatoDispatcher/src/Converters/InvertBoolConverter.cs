/*
 * Configures BooleanConverterBase<bool> with false as the first value and true as the second.
 */
namespace Zaldato.Dispatcher.Converters
{
    public class InvertBoolConverter:BooleanConverterBase<bool>
    {
        public InvertBoolConverter()
            : base(false, true)
        {
        }
    }
}
