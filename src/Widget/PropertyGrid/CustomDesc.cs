/*
 * Wraps another PropertyDescriptor and forwards value access, reset, serialization and type
 * queries to it. It adds what the type editors in this folder need: the LocalDatabase the grid
 * belongs to, a read-only switch that can only add restrictions, a replaceable description, and
 * two flags. Editors set these flags to record that a dialog was used and whether it was
 * confirmed. Converter swaps in NoErrorSingleConverter or NoErrorInt32Converter for a few
 * sub-properties.
 */
using Designer.Memory;
using System.ComponentModel;

namespace Designer.Widget.PropertyGrid
{
    public class CustomDesc : PropertyDescriptor
    { 
        private Memory.LocalDatabase m_localDB;
        public LocalDatabase LocalDB
        {
            get { return m_localDB; }
        }

        private PropertyDescriptor m_innerDesc;
        /// <summary>
        /// Starts false; a property that is read-only underneath shows as read-only whatever
        /// setReadOnly sets.
        /// </summary>
        private bool               m_readOnly;
        /// <summary>
        /// Editors set this before opening their dialog; nothing in this class clears it.
        /// </summary>
        private bool m_isEditByDialog;
        public bool IsEditByDialog
        {
            get { return m_isEditByDialog; }
            set { m_isEditByDialog = value; }
        }
        /// <summary>
        /// True after a confirmed dialog, false after a cancelled one.
        /// </summary>
        private bool m_isEdited;
        public bool IsEdited
        {
            get { return m_isEdited; }
            set { m_isEdited = value; }
        }

        /// <summary>
        /// base(d) copies the wrapped descriptor's name and attributes, and the wrapped instance is
        /// kept for every value call.
        /// </summary>
        public CustomDesc(PropertyDescriptor d, Memory.LocalDatabase localDB) : base(d)
        {
            m_innerDesc = d;
            m_localDB = localDB;
        }

        private string m_description = "";
        public override string Description
        {
            get
            {
                // An empty override, the default, falls back to the wrapped description, so
                // assigning "" through SetDescription restores the original text.
                if (m_description == "") return m_innerDesc.Description;
                else return m_description;
            }
        }
        public string SetDescription
        {
            set { m_description = value; }
        }

        public override TypeConverter Converter
        {
            get
            {
                var converter = base.Converter;

                // ComponentType comes from the wrapped descriptor and is matched by its short name
                // only. So Font.Size, and the Width, Height, X and Y members of any type named
                // Size or Point, get these converters.
                if (ComponentType.Name == "Font" && Name == "Size")
                {
                    return new NoErrorSingleConverter();
                }
                if(
                    (ComponentType.Name == "Size" && Name == "Width")
                    || (ComponentType.Name == "Size" && Name == "Height")
                    ||(ComponentType.Name == "Point" && Name == "X")
                    || (ComponentType.Name == "Point" && Name == "Y")
                    )
                {
                    return new NoErrorInt32Converter();
                }

                return converter;
            }
        }

        public override bool CanResetValue(object component)
        {
            return m_innerDesc.CanResetValue(component);
        }
        public override System.Type ComponentType
        {
            get { return m_innerDesc.ComponentType;}
        }
        public override object GetValue(object component)
        {
            return m_innerDesc.GetValue(component);
        }
        public override bool IsReadOnly
        {
            // The editors' GetEditStyle reads this value to return None.
            get { return m_readOnly || m_innerDesc.IsReadOnly; }
        }
        public bool setReadOnly
        {
            set{ m_readOnly = value; }
        }
        public override System.Type PropertyType
        {
            get { return m_innerDesc.PropertyType; }
        }
        public override void ResetValue(object component)
        {
            m_innerDesc.ResetValue(component);
        }
        public override void SetValue(object component, object value)
        {
            m_innerDesc.SetValue(component, value);
        }
        public override bool ShouldSerializeValue(object component)
        {
            return m_innerDesc.ShouldSerializeValue(component);
        }
    }
}
