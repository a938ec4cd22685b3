/*
 * Adds an optional clip rectangle to an insert: Box reports the base box clamped to ClipRect, and
 * moving Point drags ClipRect along with it.
 */
using CADImport;

namespace App.CadWrappers
{
	internal class ClippedInsert : CADInsert
	{
		internal CADImport.DRect ClipRect;

		public CADImport.DRect ClipBox
		{
			get
			{
				return ClipRect;
			}
			set
			{
				this.ClipRect = value;
				this.gbq();
			}
		}

		// Constructor
		public ClippedInsert() : base()
		{
			ClipRect = DRect.BadRect;
		}

		public override void AssignEntity(CADEntity source)
		{
			base.AssignEntity(source);
			ClippedInsert r = source as ClippedInsert;
			if (r != null)
			{
				this.ClipRect = r.ClipRect;
			}
		}

		protected override void ApplyClip(ref DRect rect)
		{
			// BadRect, the constructor default, and Empty both mean no clipping, so the box is
			// left unchanged.
			if (ClipRect == DRect.BadRect || ClipRect == DRect.Empty)
				return;
			if (rect.left < ClipRect.left)
				rect.left = ClipRect.left;
			if (rect.right > ClipRect.right)
				rect.right = ClipRect.right;
			// Top is capped from above and bottom raised from below, so top holds the larger
			// coordinate; e.g. base top 10 with clip top 8 gives 8.
			if (rect.top > ClipRect.top)
				rect.top = ClipRect.top;
			if (rect.bottom < ClipRect.bottom)
				rect.bottom = ClipRect.bottom;
		}

		public override DRect Box
		{
			get
			{
				CADImport.DRect dRect = base.Box;
				ApplyClip(ref dRect);
				return dRect;
			}
			set
			{
				this.gaw = value;
			}
		}

		public override DPoint Point
		{
			get { return base.Point;}
			set 
			{
				// The offset is measured from the old point before base.Point changes, then both
				// clip corners shift by it so the clip keeps its place relative to the insert.
				DPoint offset = value.Offset(base.Point, false);
				base.Point = value;
				ClipRect.TopLeft = ClipRect.TopLeft.Offset(offset, true);
				ClipRect.BottomRight = ClipRect.BottomRight.Offset(offset, true);
			}
		}

	}

}
