/*
 * Holds one value of a chosen XMLType and renders it as text for XML payloads.
 */
namespace ThinkKeyboardAddin.PayloadTypes
{
    public struct XMLValue 
    {
        private XMLType _m_Type;
        private XMLOnOff _m_OnOff;
        private XMLBoolean _m_Boolean;
        private double _m_double;
        private string _m_str;
        private int _m_Int;

        /// <summary>
        /// Every field is reset first because a struct constructor has to assign all of them; only
        /// the field matching the type is then filled. The value is unboxed directly, so a mismatch
        /// such as INT with a boxed long throws InvalidCastException.
        /// </summary>
        public XMLValue(XMLType type, object value)
        {
            _m_Type = type;
            _m_OnOff = XMLOnOff.Off;
            _m_Boolean = XMLBoolean.False;
            _m_str = string.Empty;
            _m_Int = 0;
            _m_double = 0.0;

            switch (_m_Type)
            {
                case XMLType.BOOLEAN:
                    // A plain bool is expected and is stored as the XMLBoolean enum rather than
                    // kept as bool.
                    _m_Boolean = (((bool)value) ? XMLBoolean.True : XMLBoolean.False);
                    break;
                case XMLType.ONOFF:
                    _m_OnOff = (XMLOnOff)value;
                    break;
                case XMLType.STRING:
                    _m_str = (string)value;
                    break;
                case XMLType.INT:
                    _m_Int = (int)value;
                    break;
                case XMLType.DOUBLE:
                    _m_double = (double)value;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the stored field as text: INT with 5 gives "5", and ONOFF or BOOLEAN give the
        /// enum member name. An unrecognised type gives an empty string, and double text follows
        /// the current culture.
        /// </summary>
        public override string ToString()
        {
            switch (_m_Type)
            {
                case XMLType.BOOLEAN:
                    return _m_Boolean.ToString();
                case XMLType.ONOFF:
                    return _m_OnOff.ToString();
                case XMLType.STRING:
                    return _m_str;
                case XMLType.INT:
                    return _m_Int.ToString();
                case XMLType.DOUBLE:
                    return _m_double.ToString();
				default:
					return string.Empty;
            }
        }
    }
}
