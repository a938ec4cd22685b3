using System;

namespace CADImport
{
    /// <summary>
    /// Base for 2D boundary curves; every virtual member has a do-nothing or default body, so a
    /// subclass overrides only what it needs.
    /// </summary>
    [Serializable]
    public abstract class CAD2DCurve : ICloneable, IDisposable
    {
        public abstract Object Clone();
        /// <summary>
        /// Defaults to zero points, which matches GetPointAt returning the default point for any
        /// index.
        /// </summary>
        virtual internal int Count { get { return 0; } }
        /// <summary>
        /// The setter discards its value, so EndPoint and StartPoint keep returning
        /// CAD2DPoint.Empty unless a subclass overrides them.
        /// </summary>
        virtual public CAD2DPoint EndPoint { get { return CAD2DPoint.Empty; }
            set { }
        }
        virtual internal byte EdgeType { get { return 0xFF; } }
        virtual internal CAD2DPoint GetPointAt(int index) { return default(CAD2DPoint); }
        virtual public CAD2DPoint StartPoint  { get { return CAD2DPoint.Empty;
             }
            set { }
        }

        virtual internal void ConnectTo(CAD2DCurve curve) { }
        virtual internal void ResetState() { }
        virtual internal void Normalize() { }
        virtual internal void Refresh() { }
        public virtual void Dispose()
        {            
        }
    }

    [Serializable]
    public class CAD2DBoundaryList : CADCollection<CAD2DCurve>, IDisposable
    {
        /// <summary>
        /// Bit flags that BoundaryType exposes; the properties below each test one bit, so a value
        /// of 0x0A has 0x08 set and IsTextBox is true.
        /// </summary>
        internal int BoundaryFlags = 0x02;

        public int BoundaryType
        {
            get { return BoundaryFlags; }
            set { BoundaryFlags = value; }
        }

        public bool IsTextBox { get { return (BoundaryFlags & 0x08) != 0; } }
        public bool IsNotUse { get { return (BoundaryFlags & 0x80) != 0; } }

        public CAD2DBoundaryList() : base() { }
        public CAD2DBoundaryList(int capacity) : base(capacity) { }

        /// <summary>
        /// Deep copy: each curve is copied through its own Clone, then the flags are copied.
        /// </summary>
        public override Object Clone()
        {
            CAD2DBoundaryList res = new CAD2DBoundaryList(this.Count);
            for (int Counter = 0; Counter < this.Count; Counter++)
            {
                res.Add((CAD2DCurve)base[Counter].Clone());
            }
            res.BoundaryType = this.BoundaryType;
            return res;
        }
    }
}
