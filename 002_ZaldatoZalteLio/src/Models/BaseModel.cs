namespace Zaldato.ZalteLio.Models
{
    /// <summary>
    /// Base of the models a module carries in one field: the model's Event is the field's value
    /// and its marked properties are merged into the event's fields.
    /// </summary>
    public abstract class BaseModel
    {
    }

    /// <summary>
    /// Base of the profile click models (ZaldatoProfileModule).
    /// </summary>
    public abstract class BaseZaldatoProfileClickModel : BaseModel
    {
    }
}
