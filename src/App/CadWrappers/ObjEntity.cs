namespace App.CadWrappers
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.ComponentModel;
	
	using CADImport;

    /// <summary>
    /// Represents a line.
    /// </summary>
    internal partial class LineWrapper : EntityWrapper
    {
        internal Point3D StartPoint;
        internal Point3D EndPoint;

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="LineWrapper" /> class.
        /// </summary>
        internal LineWrapper(CADLine line) : base(line)
        {
        }
        
        /// <summary>
        /// Transforms some of the CADEntity object values in the suitable presentation for the PropertyGrid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            
            // The point is a copy of the entity point with rounded coordinates for display. Edits
            // reach the line only through the ChangeValue handler subscribed below.
            StartPoint = new Point3D((entity as CADLine).Point);
            StartPoint.RoundCoordinates();
            // Subscribing here lets edits to a single coordinate in the grid write back to the
            // start point.
            StartPoint.ChangeValue += new PointValueChange(ApplyStartPoint);
            
            EndPoint = new Point3D((entity as CADLine).Point1);
            EndPoint.RoundCoordinates();
            // Subscribing here lets edits to a single coordinate in the grid write back to the end
            // point.
            EndPoint.ChangeValue += new PointValueChange(ApplyEndPoint);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the start point of the line.
        /// </summary>
        [DescriptionAttribute("Gets or sets the start point of the line.")]
        [CategoryAttribute("Geometry")]
        public Point3D Start_point
        {
            get
            {
                return StartPoint;
            }
            set
            {
                // The cached instance is updated in place instead of being replaced, so the
                // ChangeValue subscription made in Initialize stays attached.
                StartPoint.X = value.X;
                StartPoint.Y = value.Y;
                StartPoint.Z = value.Z;
                ApplyStartPoint(value);
            }
        }

        /// <summary>
        /// Gets or sets the end point of the line.
        /// </summary>
        [DescriptionAttribute("Gets or sets the end point of the line.")]
        [CategoryAttribute("Geometry")]
        public Point3D End_point
        {
            get
            {
                return EndPoint;
            }
            set
            {
                // The cached instance is updated in place so its ChangeValue subscription is kept.
                EndPoint.X = value.X;
                EndPoint.Y = value.Y;
                EndPoint.Z = value.Z;
                ApplyEndPoint(value);
            }
        }
        
        /// <summary>
        /// Gets a quantity of ticks on the length of a line pattern.
        /// </summary>
        [BrowsableAttribute(false)]
        [DescriptionAttribute("Gets a quantity of ticks on the length of a line pattern.")]
        public CADCollection<LTypeElementStruct> Ticks
        {
            get
            {
                // A solid line type has no pattern, so null is returned and the grid shows nothing
                // in place of an empty element list.
                return (((entity as CADLine).Lines.IsSolid()) ? null : (entity as CADLine).Lines.Elements);
            }
        }

        /// <summary>
        /// Gets or sets a line thickness measured along the axis Z for this entity.
        /// </summary>
        [DescriptionAttribute("Gets or sets a line thickness measured along the axis Z for this entity.")]
        [CategoryAttribute("Common")]
        public float Thickness
        {
            get
            {
                return ConvertFrom((entity as CADLine).ZThick);
            }
            set
            {
                // Negative thickness is ignored without any message, and the grid keeps showing
                // the old value.
                if (value >= 0)
                {
                    (entity as CADLine).ZThick = value;
                    ReloadEntity();
                }
            }
        }
        #endregion
    }

    internal partial class InsertWrapper : EntityWrapper
    {
        internal Point3D LocationPoint;
        internal Point3D ScalePoint;

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="InsertWrapper" /> class.
        /// </summary>
        internal InsertWrapper(CADInsert _insert) : base(_insert)
        {
        }
        
        /// <summary>
        /// Transforms some of the CADEntity object values in the suitable presentation for the PropertyGrid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            
            LocationPoint = new Point3D((entity as CADInsert).Location);
            LocationPoint.RoundCoordinates();
            // Coordinate edits on the location write back to the insert through this handler.
            LocationPoint.ChangeValue += new PointValueChange(ApplyLocation);
            
            ScalePoint = new Point3D((entity as CADInsert).Scale);
            ScalePoint.RoundCoordinates();
            // Coordinate edits on the scale write back to the insert through this handler.
            ScalePoint.ChangeValue += new PointValueChange(ApplyScale);
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets or sets a location point of the insert.
        /// </summary>
        [DescriptionAttribute("Gets or sets a location point of the insert.")]
        [CategoryAttribute("Geometry")]
        public Point3D Location
        {
            get
            {
                return LocationPoint;
            }
            set
            {
                // The cached point is updated in place so its handler stays attached, and then the
                // new value is applied.
                LocationPoint.X = value.X;
                LocationPoint.Y = value.Y;
                LocationPoint.Z = value.Z;
                ApplyLocation(value);
            }
        }
        
        /// <summary>
        /// Gets or sets a scale point of the insert.
        /// </summary>
        [DescriptionAttribute("Gets or sets a scale point of the insert.")]
        [CategoryAttribute("Geometry")]
        public Point3D Scale
        {
            get
            {
                return ScalePoint;
            }
            set
            {
                // The cached point is updated in place so its handler stays attached.
                ScalePoint.X = value.X;
                ScalePoint.Y = value.Y;
                ScalePoint.Z = value.Z;
                ApplyScale(value);
            }
        }

        [CategoryAttribute("Specific")]
        [DescriptionAttribute("Gets a block name of the insert.")]
        public string Block_name
        {
            get
            {
                CADInsert insert = entity as CADInsert;
                // An insert without a block shows an empty name instead of throwing.
                return ((insert.Block != null) ? insert.Block.Name : String.Empty);
            }
        }

        /// <summary>
        /// Gets or sets an angle of the insert.
        /// </summary>
        [DescriptionAttribute("Gets or sets an angle of the insert.")]
        [CategoryAttribute("Geometry")]
        public virtual float Angle
        {
            get
            {
                return ConvertFrom((entity as CADInsert).Rotation);
            }
            set
            {
                CADInsert insert = entity as CADInsert;
                CADAttrib attrib;
                // The delta is taken from the rotation before SetRotation overwrites it. Example:
                // a rotation of 30 set to 45 turns every attribute by 15.
                float delta = value - insert.Rotation;
                
                // The loop below reads the insert's location. The rotation is set first, and the
                // properties are refreshed before the attributes are moved.
                insert.SetRotation(value);
                ReloadEntity();
                    
                for (int i = 0; i < insert.Attribs.Count; i++)
                {
                    attrib = (insert.Attribs[i] as CADAttrib);
                    
                    attrib.Angle += delta;
                    // The attribute point is rotated about the insert's location in three steps:
                    // shift it so the location becomes the origin, rotate by the delta, then shift
                    // it back. Changing this order would rotate the point about the origin of the
                    // drawing instead.
                    attrib.Location = TransformPoint(attrib.Location, insert.Location, false);
                    attrib.Location = TransformPoint(attrib.Location, delta);
                    attrib.Location = TransformPoint(attrib.Location, insert.Location, true);
                    // Attributes with a second alignment point need that point turned by the same
                    // steps, or the two points would drift apart.
                    if (attrib.HasSecond)
                    {
                        attrib.Location1 = TransformPoint(attrib.Location1, insert.Location, false);
                        attrib.Location1 = TransformPoint(attrib.Location1, delta);
                        attrib.Location1 = TransformPoint(attrib.Location1, insert.Location, true);
                    }
                    
                    // Each moved attribute is loaded again so its converted geometry matches the
                    // new angle and location.
                    ObjEntity.cadImage.Converter.Loads(attrib);
                }
            }
        }

        /// <summary>
        /// Gets or sets attributes for the insert.
        /// </summary>
        [CategoryAttribute("Specific")]
        [DescriptionAttribute("Gets or sets attributes for the insert.")]
        public virtual string[] Attribs
        {
            get
            {
                CADInsert insert = entity as CADInsert;
                // Null is returned when there is no insert or no attribute list, so the grid can
                // show the property as empty.
                if (insert == null || insert.Attribs == null)
                    return null;
                int count = insert.Attribs.Count;
                string[] values = new string[count];
                for (int i = 0; i < count; i++)
                    values[i] = ((CADAttrib)insert.Attribs[i]).Text;
                return values;
            }
            set
            {
                CADInsert insert = entity as CADInsert;
                // Without an attribute list the edit is ignored.
                if (insert == null || insert.Attribs == null)
                    return;
                CADAttrib attrib;
                // Values are matched to existing attributes by index. Indexes past the current
                // count create new visible attributes, so the grid can grow the list as well as
                // edit it.
                for (int i = 0; i < value.Length; i++)
                {
                    if (i < insert.Attribs.Count)
                    {
                        attrib = (CADAttrib)insert.Attribs[i];
                        // Existing attributes receive the edited string through Value, while the
                        // getter reads Text and new attributes are filled through Text.
                        attrib.Value = value[i];
                        ObjEntity.cadImage.Converter.Loads(attrib);
                    }
                    else
                    {
                        attrib = new CADAttrib();
                        attrib.Visible = true;
                        attrib.Text = value[i];
                        // The attribute is loaded before it is added to the insert, so it joins
                        // the list already converted.
                        ObjEntity.cadImage.Converter.Loads(attrib);
                        insert.Attribs.Add(attrib);
                    }
                }
                // Attribs re-reads the insert's list on each pass, so this loop removes trailing
                // attributes until the list is no longer than the new array. Example: 5 attributes
                // and 3 new values remove the last 2. An empty array removes every attribute.
                while (value.Length < Attribs.Length)
                    insert.Attribs.RemoveAt(insert.Attribs.Count - 1);
                ReloadEntity();
                // Extents are recomputed after the attribute list changes, because added, removed
                // or edited text can change the drawing bounds.
                ObjEntity.cadImage.GetExtents();
            }
        }
        #endregion
    }
    
    /// <summary>
    /// This inherits the insert properties and adds read-only row and column counts together with
    /// its own angle override.
    /// </summary>
    internal class MInsertWrapper : InsertWrapper
    {
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="MInsertWrapper" /> class.
        /// </summary>
        internal MInsertWrapper(CADMInsert _insert) : base(_insert)
        {
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets or sets a column number of the minsert.
        /// </summary>
        [DescriptionAttribute("Gets or sets a column number of the minsert.")]
        [CategoryAttribute("Geometry")]
        public ushort NumCols
        {
            // Only a getter is defined, so the grid shows the column count as read-only.
            get
            {
                return (entity as CADMInsert).NumCols;
            }
        }
        
        /// <summary>
        /// Gets or sets a rows number of the minsert.
        /// </summary>
        [DescriptionAttribute("Gets or sets a rows number of the minsert.")]
        [CategoryAttribute("Geometry")]
        public ushort NumRows
        {
            // Only a getter is defined, so the row count is read-only.
            get
            {
                return (entity as CADMInsert).NumRows;
            }
        }
        
        /// <summary>
        /// Gets or sets an angle of the minsert.
        /// </summary>
        [DescriptionAttribute("Gets or sets an angle of the minsert.")]
        [CategoryAttribute("Geometry")]
        public override float Angle
        {
            get
            {
                return ConvertFrom((entity as CADMInsert).Rotation);
            }
            set
            {
                CADMInsert insert = entity as CADMInsert;
                CADAttrib attrib;
                // The minsert override repeats the base rotation logic with a CADMInsert cast. The
                // delta must still be computed before SetRotation.
                float delta = value - insert.Rotation;
                
                insert.SetRotation(value);
                ReloadEntity();
                    
                for (int i = 0; i < insert.Attribs.Count; i++)
                {
                    attrib = (insert.Attribs[i] as CADAttrib);
                    
                    attrib.Angle += delta;
                    // The rotation is again done as shift to the insert location, rotate by the
                    // delta, then shift back.
                    attrib.Location = TransformPoint(attrib.Location, insert.Location, false);
                    attrib.Location = TransformPoint(attrib.Location, delta);
                    attrib.Location = TransformPoint(attrib.Location, insert.Location, true);
                    if (attrib.HasSecond)
                    {
                        attrib.Location1 = TransformPoint(attrib.Location1, insert.Location, false);
                        attrib.Location1 = TransformPoint(attrib.Location1, delta);
                        attrib.Location1 = TransformPoint(attrib.Location1, insert.Location, true);
                    }
                    
                    ObjEntity.cadImage.Converter.Loads(attrib);
                }
            }
        }
        #endregion
    }

    internal partial class DimensionWrapper : EntityWrapper
	{
        private Point3D control_pt;

        #region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="DimensionWrapper" /> class.
		/// </summary>
		internal DimensionWrapper(CADDimension _dimension) : base(_dimension)
		{
		}

        /// <summary>
        /// Transforms some of the CADEntity object values in the suitable presentation for the PropertyGrid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            
            control_pt = new Point3D((entity as CADDimension).Location);
            control_pt.RoundCoordinates();
            // The control point is a rounded copy of the dimension location. Edits are applied
            // through this handler.
            control_pt.ChangeValue += new PointValueChange(ApplyControlPoint);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets a text of a dimension.
        /// </summary>
        [CategoryAttribute("Text")]
        [DescriptionAttribute("Gets or sets a text of a dimension.")]
        public virtual string Contents
        {
            get
            {
                CADDimension dimension = entity as CADDimension;
                if (dimension.Block == null)
                    return String.Empty;
                // Only the first CADMText in the dimension block is treated as the dimension text.
                // The getter returns an empty string when there is no block or no text entity.
                for (int i = 0; i < dimension.Block.Entities.Count; i++)
                {
                    CADEntity text = dimension.Block.Entities[i];
                    if (text is CADMText)
                        return (text as CADMText).Text;
                }
                return String.Empty;
            }
            set
            {
                CADDimension dimension = entity as CADDimension;
                if (dimension.Block == null)
                    return;
                // The setter edits only the first CADMText it finds and returns right after
                // loading it. Without a block or a text entity the assignment is ignored.
                for (int i = 0; i < dimension.Block.Entities.Count; i++)
                {
                    CADEntity text = dimension.Block.Entities[i];
                    if (text is CADMText)
                    {
                        (text as CADMText).Text = value;
                        // The text is loaded before the extents are recomputed, so the new bounds
                        // account for the new text.
                        ObjEntity.cadImage.Converter.Loads(text);
                        ObjEntity.cadImage.GetExtents();
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a control point of the dimension.
        /// </summary>
        [DescriptionAttribute("Gets or sets a control point of the dimension.")]
        [CategoryAttribute("Geometry")]
        public Point3D Control_point
        {
            get
            {
                return control_pt;
            }
            set
            {
                // The cached control point is updated in place so its handler stays attached.
                control_pt.X = value.X;
                control_pt.Y = value.Y;
                control_pt.Z = value.Z;
                ApplyControlPoint(value);
            }
        }
        #endregion

        #region Overrrided Properties
        /// <summary>
        /// Gets or sets a color of an entity.
        /// </summary>
        [CategoryAttribute("Common")]
        [DescriptionAttribute("Gets or sets a color of an entity.")]
        public override Color Color
        {
            get
            {
                return base.Color;
            }
            set
            {
                // A color change is copied to every entity in the dimension block and each is
                // loaded again, so the drawn parts take the new color and not just the dimension
                // record.
                CADDimension dimension = entity as CADDimension;
                dimension.Color = value;
                if (dimension.Block != null)
                {
                    // The loop bound is Block.Count while items are read from Block.Entities.
                    for (int i = 0; i < dimension.Block.Count; i++)
                    {
                        CADEntity _entity = dimension.Block.Entities[i];
                        _entity.Color = value;
                        ObjEntity.cadImage.Converter.Loads(_entity);
                    }
                }
            }
        }
        #endregion
    }
    
    internal partial class EllipseWrapper : EntityWrapper
    {
        private Point3D center_pt;
        private Point3D radial_pt;
        
        #region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="EllipseWrapper" /> class.
		/// </summary>
        internal EllipseWrapper(CADEllipse _ellipse) : base(_ellipse)
        {
        }
        
        /// <summary>
        /// Transforms some of the CADEntity object values in the suitable presentation for the PropertyGrid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            
            center_pt = new Point3D((entity as CADEllipse).Point);
            center_pt.RoundCoordinates();
            // The center is a rounded display copy. Coordinate edits go back to the ellipse
            // through this handler.
            center_pt.ChangeValue += new PointValueChange(ApplyCenterPoint);
            
            radial_pt = new Point3D((entity as CADEllipse).RadPt);
            radial_pt.RoundCoordinates();
            // The radial point is a rounded display copy with its own handler for write-back.
            radial_pt.ChangeValue += new PointValueChange(ApplyRadialPoint);
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets or sets the central point of the ellipse.
        /// </summary>
        [DescriptionAttribute("Gets or sets the central point of the ellipse.")]
        [CategoryAttribute("Geometry")]
        public Point3D Center_point
        {
            get
            {
                return center_pt;
            }
            set
            {
                // The cached center is updated in place so its handler stays attached.
                center_pt.X = value.X;
                center_pt.Y = value.Y;
                center_pt.Z = value.Z;
                ApplyCenterPoint(value);
            }
        }
        
        /// <summary>
        /// Gets or sets the end point of the ellipse's major axis relativaly to the ellipse's center point.
        /// </summary>
        [DescriptionAttribute("Gets or sets the end point of the ellipse's major axis relativaly to the ellipse's center point.")]
        [CategoryAttribute("Geometry")]
        public Point3D Radial_point
        {
            get
            {
                return radial_pt;
            }
            set
            {
                // The cached radial point is updated in place so its handler stays attached.
                radial_pt.X = value.X;
                radial_pt.Y = value.Y;
                radial_pt.Z = value.Z;
                ApplyRadialPoint(value);
            }
        }
        
        /// <summary>
        /// Gets or sets an angle between axis X and the line connecting the central point and the start point of the ellipse.
        /// </summary>
        [DescriptionAttribute("Gets or sets an angle between axis X and the line connecting the central point and the start point of the ellipse.")]
        [CategoryAttribute("Geometry")]
        public double Start_param
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).StartParam);
            }
            set
            {
                (entity as CADEllipse).StartParam = value;
                ReloadEntity();
            }
        }
        
        /// <summary>
        /// Gets or sets an angle between axis X and the line connecting the central point and the end point of the ellipse.
        /// </summary>
        [DescriptionAttribute("Gets or sets an angle between axis X and the line connecting the central point and the end point of the ellipse.")]
        [CategoryAttribute("Geometry")]
        public double End_param
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).EndParam);
            }
            set
            {
                (entity as CADEllipse).EndParam = value;
                ReloadEntity();
            }
        }
        
        /// <summary>
        /// Gets angle between ellipse's big axis and the line connecting the central point and the start point of the ellipse.
        /// </summary>
        [DescriptionAttribute("Gets angle between ellipse's big axis and the line connecting the central point and the start point of the ellipse.")]
        [CategoryAttribute("Geometry")]
        public double Start_angle
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).StartAngle);
            }
            set
            {
                (entity as CADEllipse).StartAngle = value;
                ReloadEntity();
            }
        }

        /// <summary>
        /// Gets angle between ellipse's big axis and the line connecting the central point and the end point of the ellipse.
        /// </summary>
        [DescriptionAttribute("Gets angle between ellipse's big axis and the line connecting the central point and the end point of the ellipse.")]
        [CategoryAttribute("Geometry")]
        public double End_angle
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).EndAngle);
            }
            set
            {
                (entity as CADEllipse).EndAngle = value;
                ReloadEntity();
            }
        }
        
        /// <summary>
        /// Gets or sets a ratio between the minor axis and the major axis of the ellipse.
        /// </summary>
        [DescriptionAttribute("Gets or sets a ratio between the minor axis and the major axis of the ellipse.")]
        [CategoryAttribute("Geometry")]
        public double Ratio
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).Ratio);
            }
            set
            {
                (entity as CADEllipse).Ratio = value;
                ReloadEntity();
            }
        }
        
        /// <summary>
        /// Gets a length of the ellipse's major axis.
        /// </summary>
        [DescriptionAttribute("Gets a length of the ellipse's major axis.")]
        [CategoryAttribute("Geometry")]
        public double Radius
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).Radius);
            }
        }
        
        /// <summary>
        /// Gets or sets a line thickness measured along the axis Z for this entity.
        /// </summary>
        [DescriptionAttribute("Gets or sets a line thickness measured along the axis Z for this entity.")]
        [CategoryAttribute("Common")]
        public float Thickness
        {
            get
            {
                return ConvertFrom((entity as CADEllipse).ZThick);
            }
            set
            {
                // Negative thickness is ignored without any message.
                if (value >= 0)
                {
                    (entity as CADEllipse).ZThick = value;
                    ReloadEntity();
                }
            }
        }
        #endregion
    }

    internal partial class ArcWrapper : EntityWrapper
    {
        private Point3D center_pt;
		
        #region Initialization
		/// <summary>
		/// Initializes a new instance of the <see cref="ArcWrapper" /> class.
		/// </summary>
        internal ArcWrapper(CADArc _arc) : base(_arc)
		{
		}
		
		/// <summary>
		/// Transforms some of the CADEntity object values in the suitable presentation for the PropertyGrid.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			
            center_pt = new Point3D((entity as CADArc).Point);
            center_pt.RoundCoordinates();
            // The arc center is a rounded display copy. Edits are applied through this handler.
            center_pt.ChangeValue += new PointValueChange(ApplyCenterPoint);
		}
		#endregion
        
        #region Properties
        /// <summary>
        /// Gets or sets a central point of the arc.
        /// </summary>
        [DescriptionAttribute("Gets or sets a central point of the arc.")]
        [CategoryAttribute("Geometry")]
        public Point3D Center_point
        {
            get
            {
                return center_pt;
            }
            set
            {
                // The cached center is updated in place so its handler stays attached.
                center_pt.X = value.X;
                center_pt.Y = value.Y;
                center_pt.Z = value.Z;
                ApplyCenterPoint(value);
            }
        }

        /// <summary>
        /// Gets or sets a line thickness measured along the axis Z for this entity.
        /// </summary>
        [DescriptionAttribute("Gets or sets a line thickness measured along the axis Z for this entity.")]
        [CategoryAttribute("Common")]
        public float Thickness
        {
            get
            {
                return ConvertFrom((entity as CADArc).ZThick);
            }
            set
            {
                // Negative thickness is ignored without any message.
                if (value >= 0)
                {
                    (entity as CADArc).ZThick = value;
                    ReloadEntity();
                }
            }
        }

        /// <summary>
        /// Gets a start point of the arc.
        /// </summary>
        [DescriptionAttribute("Gets a start point of the arc.")]
        [CategoryAttribute("Geometry")]
        public Point3D Start_point
        {
            get
            {
                // A fresh rounded copy is built on every read, so edits made to the returned point
                // do not reach the arc.
                Point3D point = new Point3D((entity as CADArc).StartPoint);
                point.RoundCoordinates();
                return point;
            }
        }
        /// <summary>
        /// Gets an end point of the arc.
        /// </summary>
        [DescriptionAttribute("Gets an end point of the arc.")]
        [CategoryAttribute("Geometry")]
        public Point3D End_point
        {
            get
            {
                // A fresh rounded copy is built on every read, so edits made to it are not
                // applied.
                Point3D point = new Point3D((entity as CADArc).EndPoint);
                point.RoundCoordinates();
                return point;
            }
        }

        /// <summary>
        /// Gets or sets a start angle of the arc.
        /// </summary>
        [DescriptionAttribute("Gets or sets a start angle of the arc.")]
        [CategoryAttribute("Geometry")]
        public double Start_angle
        {
            get
            {
                return ConvertFrom((entity as CADArc).StartParam);
            }
            set
            {
                (entity as CADArc).StartParam = value;
                ReloadEntity();
            }
        }

        /// <summary>
        /// Gets or sets an end angle of the arc.
        /// </summary>
        [DescriptionAttribute("Gets or sets an end angle of the arc.")]
        [CategoryAttribute("Geometry")]
        public double End_angle
        {
            get
            {
                return ConvertFrom((entity as CADArc).EndParam);
            }
            set
            {
                (entity as CADArc).EndParam = value;
                ReloadEntity();
            }
        }

        /// <summary>
        /// Gets or sets a radius of the arc.
        /// </summary>
        [DescriptionAttribute("Gets or sets a radius of the arc.")]
        [CategoryAttribute("Geometry")]
        public double Radius
        {
            get
            {
                return ConvertFrom((entity as CADArc).Radius);
            }
            
            set
            {
                // Negative radius is ignored. Zero is accepted.
                if (value >= 0)
                {
                    (entity as CADArc).Radius = value;
                    ReloadEntity();
                }
            }
        }
        #endregion
    }
    
    internal class AttdefWrapper : TextEntityWrapper
    {
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="AttdefWrapper" /> class.
        /// </summary>
        internal AttdefWrapper(CADAttdef _attdef) : base(_attdef)
        {
        }
        
        /// <summary>
        /// Transforms some of the CADEntity object values in the suitable presentation for the PropertyGrid.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets or sets attdef tag for this entity.
        /// </summary>
        [DescriptionAttribute("Gets or sets attdef tag for this entity.")]
        public string Tag
        {
            get
            {
                return (entity as CADAttdef).Tag;
            }
            set
            {
                (entity as CADAttdef).Tag = value;
                ReloadEntity();
            }
        }

        /// <summary>
        /// Gets or sets attdef value for this entity.
        /// </summary>
        [DescriptionAttribute("Gets or sets attdef value for this entity.")]
        public string Value
        {
            get
            {
                return (entity as CADAttdef).Value;
            }
            set
            {
                (entity as CADAttdef).Value = value;
                ReloadEntity();
            }
        }

        /// <summary>
        /// Gets a style of the attdef.
        /// </summary>
        [TypeConverterAttribute(typeof(TextStyleConverter))]
        [DescriptionAttribute("Gets a style of the attdef.")]
        [CategoryAttribute("Text")]
        public override string TextStyle
        {
            get
            {
                // This assumes the attdef always has a style, since Style is read without a null
                // check.
                return (entity as CADAttdef).Style.Name;
            }
            set
            {
                // Only style names that DrawingHasStyle accepts are applied. Any other name is
                // ignored and the current style stays.
                if (DrawingHasStyle(value))
                {
                    // The style object is looked up by name, so the entity refers to the drawing's
                    // style and not to a new one.
                    (entity as CADAttdef).Style = ObjEntity.cadImage.Converter.StyleByName(value);
                    ReloadEntity();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// This adds no members and shows the same properties as AttdefWrapper for its own wrapper
    /// type.
    /// </summary>
    internal class AttdefRecordWrapper : AttdefWrapper
    {
        #region Initialization
        /// <summary>
        /// Initializes a new instance of the <see cref="AttdefRecordWrapper" /> class.
        /// </summary>
        internal AttdefRecordWrapper(CADAttdef _attrib) : base(_attrib)
        {
        }
        #endregion
    }
}
