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

        public ZaldatoVersion(int major, int minor, int build)
        {
            _major = major;
            _minor = minor;
            _build = build;
        }

        /// <summary>
        /// Compares major, then minor, then build.
        /// </summary>
        public int CompareTo(ZaldatoVersion other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = _major.CompareTo(other._major);
            if (result == 0)
            {
                result = _minor.CompareTo(other._minor);
            }
            return result != 0 ? result : _build.CompareTo(other._build);
        }

        /// <summary>
        /// The version as one number, two decimal digits per minor and build part: 1.2.3 gives
        /// 10203.
        /// </summary>
        public int VersionCode()
        {
            return _major * 10000 + _minor * 100 + _build;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", _major, _minor, _build);
        }
    }
}
