/*
 * Defines a line-type element that pairs a number and a byte tag with nested point lists it
 * releases on Dispose, and a string converter that offers ten alignment names as suggestions in a
 * property editor while still accepting typed text.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace CADImport {
    public class SimpleLTypeElementStruct : IDisposable {

        public byte ComplexType;

        public double Value;
        public CADCollection<CADCollection<DPoint>> Points;

        /// <summary>
        /// ComplexType starts at 0 and Points starts as an empty list of point lists.
        /// </summary>
        public SimpleLTypeElementStruct( double value ) {
            Points = new CADCollection<CADCollection<DPoint>>();
            Value = value;
            ComplexType = 0;
        }
        #region IDisposable Members

        /// <summary>
        /// After Dispose, Points is null, so the element cannot be used to read or add points
        /// again.
        /// </summary>
        public void Dispose() {
            CADConst.DisposeObject( Points );
            Points = null;
        }

        #endregion
    }

    public class AlignConverter : StringConverter {
        
        public static readonly ArrayList AlignsConst = new ArrayList( new string[] {
            "Top left",
            "Top center",
            "Top right",
            "Middle left",
            "Middle center",
            "Middle right",
            "Bottom left",
            "Bottom center",
            "Bottom right",
            "None"
        } );

        public override bool GetStandardValuesSupported( ITypeDescriptorContext context ) {
            return true;
        }
        
        public override TypeConverter.StandardValuesCollection GetStandardValues( ITypeDescriptorContext context ) {
            return new StandardValuesCollection( AlignsConst );
        }
        
        public override bool GetStandardValuesExclusive( ITypeDescriptorContext context ) {
            // False keeps the list non-exclusive, so values outside AlignsConst are still
            // accepted.
            return false;
        }

    }
}
