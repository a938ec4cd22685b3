using System;
using Drawing = System.Drawing;
using CADImport.Comparers;
namespace CADImport {

    /// <summary>
    /// Turns curves into points, handing each point to the supplied callback together with the
    /// target list.
    /// </summary>
    public class GeneratorShapeEdge<T> where T : class {

        public delegate void ProcAddPoint( T List, DPoint p );

        ProcAddPoint listProc;

        /// <summary>
        /// Count of point to create border to the NURBS;
        /// </summary>
        private int _numberSplinePart;
        public int NumberSplinePart {
            get {
                return _numberSplinePart;
            }
            set {
                _numberSplinePart = value;
            }
        }
        /// <summary>
        /// Count of point to create border to the circle or other rounds shape;
        /// </summary>
        private int _numberCirclePart;
        public int NumberCirclePart {
            get {
                return _numberCirclePart;
            }
            set {
                _numberCirclePart = value;
            }

        }

        T list;

        /// <summary>
        /// Defaults are 24 points per spline knot span and 47 per circle.
        /// </summary>
        public GeneratorShapeEdge( T list, ProcAddPoint proc ) {
            _numberSplinePart = 24;
            _numberCirclePart = 47;
            this.list = list;
            listProc = proc;
        }

        /// <summary>
        /// Degree 3 is excluded because cubic curves go through CreateSplineByKnots instead.
        /// </summary>
        public bool IsBSpline( int degree ) {
            return ( degree > 0 && degree < 10 && degree != 3 );
        }

        #region Создание B-сплайна *
        
        public void CreateBSpline( CADCollection<DPoint> controls, CADCollection<double> knots, CADCollection<float> weights, int degree ) {
            CreateBSpline( controls.GetIArrayPoints(), knots, weights, degree );
        }
        public void CreateBSpline( CADCollection<CAD2DPoint> controls, CADCollection<double> knots, CADCollection<float> weights, int degree ) {
            CreateBSpline( controls.GetIArrayPoints(), knots, weights, degree );
        }
        /// <summary>
        /// Samples each non-empty knot span at NumberSplinePart + 1 even steps, so a shared span
        /// end is emitted twice. With the default 24 and span [0,1], the steps are 1/24.
        /// </summary>
        public void CreateBSpline( IArrayPoints controls, CADCollection<double> knots, CADCollection<float> weights, int degree ) {
            int it = knots.Count - 1;
            for( int lastSegm = 0; lastSegm < it; lastSegm++ ) {
                double increment = ( knots[lastSegm + 1] - knots[lastSegm] ) / _numberSplinePart;
                // Zero-length spans from repeated knots are skipped; this also prevents emitting
                // the same point many times.
                if( increment == 0 )
                    continue;

                for( int i = 0; i <= _numberSplinePart; i++ ) {
                    DPoint result = DPoint.Empty;
                    CreateBSpline( controls, knots, weights, degree, ( knots[lastSegm] + i * increment ), ref result );
                    listProc( list, result );
                }
            }
        }

        /// <summary>
        /// Searches from the right for a non-empty span containing value, so a value on a shared
        /// knot takes the higher span. Returns 0 if none is found.
        /// </summary>
        private int CreateBSpline_FindKnotSpan( CADCollection<double> knots, double value ) {
            int lastSegm = knots.Count - 2;

            while( lastSegm >= 1 ) {
                if( knots[lastSegm] < knots[lastSegm + 1] )
                    if( ( knots[lastSegm] <= value ) && ( value <= knots[lastSegm + 1] ) ) {
                        return lastSegm;
                    }
                lastSegm--;
            }

            return 0;
        }
        private void CreateBSpline( IArrayPoints controls, CADCollection<double> knots, CADCollection<float> weights, int degree, double value, ref DPoint result ) {
            int lastSegm = CreateBSpline_FindKnotSpan( knots, value );

            // Raises the span to at least degree so that lastSegm - degree is never negative when
            // indexing control points.
            if( lastSegm < degree )
                lastSegm = degree;

            DPoint[] CP = new DPoint[degree + 1];

            int i;
            for( i = 0; i <= degree; i++ ) {

                int index = lastSegm - degree + i;
                // Near the end of the control list the remaining CP entries stay default points.
                if( index >= controls.PointsCount() )
                    break;

                CP[i] = controls.GetPoint( index );
                // Control points are premultiplied by their weight here and the sum is divided by
                // the weighted basis below, giving the rational (NURBS) point.
                if( weights != null && weights.Count > 0 ) {
                    for( int j = 0; j <= 2; j++ )
                        CP[i][j] *= weights[index];
                }
            }

            double[] derivedCoeff = new double[degree + 1];
            CreateBSpline_CoefDerived( knots, degree, lastSegm, value, ref derivedCoeff );

            for( int j = 0; j <= 2; j++ )
                result[j] = derivedCoeff[0] * CP[0][j];

            for( int k = 1; k <= degree; k++ )
                for( int j = 0; j <= 2; j++ )
                    result[j] += derivedCoeff[k] * CP[k][j];

            if( weights != null ) {
                int n = lastSegm - degree;
                double r = 0;
                for( int j = 0; j <= degree; j++ ) {
                    double wt = 0;
                    if( n < weights.Count )
                        wt = weights[n];
                    r += derivedCoeff[j] * wt;
                    n++;
                }
                // A near-zero denominator leaves the result unnormalised rather than dividing by
                // almost nothing.
                if( Math.Abs( r ) >= 0.000000001 )
                    for( int j = 0; j <= 2; j++ )
                        result[j] /= r;
            }
        }

        /// <summary>
        /// One term of the basis-function recursion; a zero knot difference yields 0, so repeated
        /// knots never divide by zero.
        /// </summary>
        private double CreateBSpline_CoefDerived( int i, double t, int index, int k, int j, int l, double[,] a, double[] T ) {
            if( ( T[i - j + k] - T[i + k] ) != 0.0 )
                return a[j - 1, k] * l * ( t - T[i - index + k] ) / ( T[i - j + k] - T[i + k] );
            else
                return 0;
        }

        /// <summary>
        /// The fixed 10x10 and 18-element tables hold degree up to 9, the highest IsBSpline allows.
        /// Knots past the end read as 0.
        /// </summary>
        private void CreateBSpline_CoefDerived( CADCollection<double> knots, int degree, int i, double value, ref double[] result ) {
            int n = i - degree + 1;
            double[,] a = new double[10, 10];
            double[] T = new double[18];

            for( int k = 0; k <= 2 * degree - 1; k++ ) {
                if( n < knots.Count )
                    T[k] = knots[n];
                else
                    T[k] = 0.0;
                n++;
            }

            a[0, 0] = 1.0;
            for( int j = 1; j <= degree; j++ ) {
                a[j, 0] = CreateBSpline_CoefDerived( degree, value, 0, 0, j, 1, a, T );
                for( n = 1; n <= j - 1; n++ ) {
                    a[j, n] = CreateBSpline_CoefDerived( degree, value, j, n - 1, j, -1, a, T ) + CreateBSpline_CoefDerived( degree, value, 0, n, j, 1, a, T );
                }
                a[j, j] = CreateBSpline_CoefDerived( degree, value, j, j - 1, j, -1, a, T );
            }

            for( int j = 0; j <= degree; j++ )
                result[j] = a[degree, j];
        }

        #endregion * Создание B-сплайна

        #region Создание NURBS     *

        public void CreateSplineByKnots( CADCollection<DPoint> controls, CADCollection<double> knots, double incT ) {
            CreateSplineByKnots( controls.GetIArrayPoints(), knots, incT );
        }
        public void CreateSplineByKnots( CADCollection<CAD2DPoint> controls, CADCollection<double> knots, double incT ) {
            CreateSplineByKnots( controls.GetIArrayPoints(), knots, incT );
        }
        public void CreateSplineByKnots( IArrayPoints controls, CADCollection<double> knots, double incT ) {
            int n = controls.PointsCount();
            // Pads by repeating the last knot until there are at least n + 4 knots, because the
            // cubic lookup reads knots[i + 4]. Note that this changes the caller's collection.
            while( knots.Count - n < 4 ) { //Add several same points from the right
                knots.Add( knots[knots.Last] );
            }

            listProc( list, controls.GetPoint( 0 ) );
            // Cubic evaluation starts at span 3, since each point needs control points i-3..i. The
            // first and last control points are emitted directly as curve ends.
            for( int lastSegm = 3; lastSegm < n; lastSegm++ ) {
                double value = (float)knots[lastSegm];
                // The step is incT times the span width; for example incT 0.1 on a width-2 span
                // steps by 0.2. A zero-width span emits nothing.
                double increment = incT * Math.Abs( knots[lastSegm + 1] - knots[lastSegm] );
                while( value < knots[lastSegm + 1] ) {
                    listProc( list, CreateSplineByKnots( controls, knots, lastSegm, value ) );
                    value += increment;
                }
            }
            listProc( list, controls.GetPoint( n - 1 ) );

        }

        #region  Алгоритм Кокса - Де Бура (Cox - De Boor Algorithm)
        /// <summary>
        /// Cox-de Boor recursion for the basis function of the given degree. Knots are cast to
        /// float so they compare consistently with the float start value.
        /// </summary>
        private double CreateSplineByKnots( CADCollection<double> knots, int degree, int i, double value ) {
            double a, b, c, w, size;

            // Half-open interval: a value equal to the right knot gets 0 at degree 0.
            if( degree == 0 && ( (float)knots[i] <= value && value < (float)knots[i + 1] ) ) {
                return 1.0;
            }
            else {
                if( degree == 0 ) {
                    return 0.0;
                }
                else {
                    c = (float)knots[i + degree] - (float)knots[i];
                    a = ( value - (float)knots[i] ) * CreateSplineByKnots( knots, degree - 1, i, value );

                    if( c == 0.0 )
                        a = 0.0;
                    else
                        a /= c;

                    w = (float)knots[i + degree + 1] - (float)knots[i + 1];
                    b = ( (float)knots[i + degree + 1] - value ) * CreateSplineByKnots( knots, degree - 1, i + 1, value );

                    if( w == 0.0 )
                        b = 0.0;
                    else
                        b /= w;

                    size = a + b;
                }
            }
            return size;
        }
        private DPoint CreateSplineByKnots( IArrayPoints controls, CADCollection<double> knots, int i, double value ) {
            DPoint result = DPoint.Empty;
            for( int j = i - 3; j <= i; j++ ) {
                double a = CreateSplineByKnots( knots, 3, j, value );
                result.X += controls.GetPoint( j ).X * a;
                result.Y += controls.GetPoint( j ).Y * a;
                result.Z += controls.GetPoint( j ).Z * a;
            }
            return result;
        }
        #endregion Алгоритм Кокса - Де Бура (Cox - De Boor Algorithm)
        #endregion * Создание NURBS
    }
}
