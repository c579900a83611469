using System;

namespace Zaldato.DataModel.Models
{
    public partial class ZaldatoVersion : IComparable<ZaldatoVersion>
    {
        /// <summary>
        /// Each component is an int, so a component can be zero or negative.
        /// </summary>
        private int _major;
        private int _minor;
        private int _build;
    }
}
