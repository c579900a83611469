public partial class BoxedValues
{
    /// <summary>
    /// Base for value nodes that always report themselves present.
    /// </summary>
    abstract class ValueNodeBase : NumericValue
    {
        public override bool IsPresent() => true;
    }
}
