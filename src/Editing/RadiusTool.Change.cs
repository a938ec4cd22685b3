namespace Editing
{
    using CADImport;

    internal partial class RadiusTool
    {
        /// <summary>
        /// The line the tool was started with (SecondEnt) gives its length as Radius; a circle or
        /// arc then takes that radius. Other entities are left as they are (false).
        /// </summary>
        private bool ChangeEntity(CADEntity entity)
        {
            switch (entity.EntType)
            {
                case EntityType.Line:
                    if (entity != base.SecondEnt)
                    {
                        return false;
                    }
                    CADLine line = (CADLine)entity;
                    this.Radius = DPoint.Distance(line.Point, line.Point1);
                    return (this.Radius > 0.0);

                case EntityType.Circle:
                case EntityType.Arc:
                    if (this.Radius <= 0.0)
                    {
                        return false;
                    }
                    CADCircle circle = (CADCircle)entity;
                    circle.Radius = this.Radius;
                    base.Image.Converter.Loads(circle);
                    return true;

                default:
                    return false;
            }
        }
    }
}
