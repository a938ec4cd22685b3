using System.Windows.Forms;

namespace CADImport.Professional
{
	/// <summary>
	/// The base of the editing and measuring tools: the image the tool works in and the control
	/// the drawing is shown on, whose mouse-down reaches Control_MouseDown while the tool is
	/// subscribed.
	/// </summary>
	public class Tool
	{
		internal Control drawingControl;

		public Tool(CADImage image, Control control)
		{
			Image = image;
			drawingControl = control;
		}

		public CADImage Image { get; set; }

		/// <summary>
		/// The image the tool works in.
		/// </summary>
		public CADImage Container
		{
			get { return Image; }
		}

		public virtual bool ActivateTool()
		{
			return Image != null;
		}

		public virtual void DeactivateTool()
		{
			SetHandlerSubscribe(false);
		}

		protected virtual void SetHandlerSubscribe(bool subscribe)
		{
			if (drawingControl == null)
				return;
			if (subscribe)
				drawingControl.MouseDown += Control_MouseDown;
			else
				drawingControl.MouseDown -= Control_MouseDown;
		}

		protected virtual void Control_MouseDown(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// A polyline through the points that draw the spline, with the spline's layer, colour and
		/// line type; it is not yet loaded.
		/// </summary>
		public static CADPolyLine ConvertSplineToPoly(CADSpline spline)
		{
			CADPolyLine poly = new CADPolyLine();
			poly.AssignEntity(spline);
			foreach (DPoint point in spline.GetPolyPoints())
			{
				CADVertex vertex = new CADVertex();
				vertex.Point = point;
				poly.AddEntity(vertex);
			}
			return poly;
		}
	}
}
