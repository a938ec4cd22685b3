/*
 * Turns spline definitions into polylines by sampling curve points and handing each one, with the
 * caller's target list, to the supplied callback. CreateBSpline samples every nonzero knot
 * interval in NumberSplinePart steps and evaluates each parameter through a knot-span search, a
 * triangular basis table and optional rational weighting. CreateSplineByKnots handles cubic curves
 * only, stepping each interval by a fraction of its width and evaluating the recursive Cox-de Boor
 * basis.
 */
using System;
using Drawing = System.Drawing;
using CADImport.Comparers;
namespace CADImport {

    /// <summary>
    /// The generator never inspects T; it only stores the list and passes it back to addPoint.
    /// </summary>
    public class GeneratorShapeEdge<T> where T : class {

        public delegate void ProcAddPoint( T list, DPoint p );

        ProcAddPoint addPoint;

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
        /// Defaults are 24 spline parts and 47 circle parts; proc is invoked once for every
        /// generated point.
        /// </summary>
        public GeneratorShapeEdge( T list, ProcAddPoint proc ) {
            _numberSplinePart = 24;
            _numberCirclePart = 47;
            this.list = list;
            addPoint = proc;
        }

        /// <summary>
        /// True only for degrees 1 through 9 other than 3; 9 is the most the fixed tables in
        /// CreateBSpline_CoefDerived hold.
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
        /// With knots 0,0,1,2 and NumberSplinePart 24, interval 0 has zero width and is skipped,
        /// interval 1 yields 25 points from t = 0 to 1 in steps of 1/24, and interval 2 yields 25
        /// more from 1 to 2, so t = 1 is emitted by both intervals.
        /// </summary>
        public void CreateBSpline( IArrayPoints controls, CADCollection<double> knots, CADCollection<float> weights, int degree ) {
            int spanCount = knots.Count - 1;
            for( int span = 0; span < spanCount; span++ ) {
                double increment = ( knots[span + 1] - knots[span] ) / _numberSplinePart;
                if( increment == 0 )
                    continue;

                for( int i = 0; i <= _numberSplinePart; i++ ) {
                    DPoint result = DPoint.Empty;
                    CreateBSpline( controls, knots, weights, degree, ( knots[span] + i * increment ), ref result );
                    addPoint( list, result );
                }
            }
        }

        /// <summary>
        /// Scans from index Count - 2 down to 1 and returns the first nonempty interval whose
        /// closed range holds the value, so a value on an interior knot lands in the higher
        /// interval; with knots 0,0,0,1,2,2,2 and value 1, indices 5 and 4 are empty and 3 (1 to 2)
        /// is returned.
        /// </summary>
        private int CreateBSpline_FindKnotSpan( CADCollection<double> knots, double value ) {
            int span = knots.Count - 2;

            while( span >= 1 ) {
                if( knots[span] < knots[span + 1] )
                    if( ( knots[span] <= value ) && ( value <= knots[span + 1] ) ) {
                        return span;
                    }
                span--;
            }

            return 0;
        }
        private void CreateBSpline( IArrayPoints controls, CADCollection<double> knots, CADCollection<float> weights, int degree, double value, ref DPoint result ) {
            int span = CreateBSpline_FindKnotSpan( knots, value );

            // Raises the span to at least degree so that span - degree is never negative when
            // indexing control points.
            if( span < degree )
                span = degree;

            // Only the degree + 1 controls from span - degree through span have nonzero basis in
            // this interval.
            DPoint[] controlPoints = new DPoint[degree + 1];

            int i;
            for( i = 0; i <= degree; i++ ) {

                int index = span - degree + i;
                // Near the end of the control list the remaining controlPoints entries stay default points.
                if( index >= controls.PointsCount() )
                    break;

                controlPoints[i] = controls.GetPoint( index );
                // Scaling coordinates by the weight puts the points in homogeneous form; the
                // division by the weighted basis sum below brings the result back.
                if( weights != null && weights.Count > 0 ) {
                    for( int j = 0; j <= 2; j++ )
                        controlPoints[i][j] *= weights[index];
                }
            }

            double[] derivedCoeff = new double[degree + 1];
            CreateBSpline_CoefDerived( knots, degree, span, value, ref derivedCoeff );

            for( int j = 0; j <= 2; j++ )
                result[j] = derivedCoeff[0] * controlPoints[0][j];

            for( int k = 1; k <= degree; k++ )
                for( int j = 0; j <= 2; j++ )
                    result[j] += derivedCoeff[k] * controlPoints[k][j];

            // Weights past the end of the list read as 0; with an empty list the points were not
            // scaled above, the sum is 0 and no division happens.
            if( weights != null ) {
                int n = span - degree;
                double weightSum = 0;
                for( int j = 0; j <= degree; j++ ) {
                    double weight = 0;
                    if( n < weights.Count )
                        weight = weights[n];
                    weightSum += derivedCoeff[j] * weight;
                    n++;
                }
                // A weighted sum below 1e-9 in magnitude leaves the result undivided instead of
                // dividing by near zero.
                if( Math.Abs( weightSum ) >= 0.000000001 )
                    for( int j = 0; j <= 2; j++ )
                        result[j] /= weightSum;
            }
        }

        /// <summary>
        /// One triangle term: the previous row's a[j-1,k] times (t - knotWindow[i-index+k]) over a
        /// knot difference, with l = 1 or -1 setting the sign; a zero knot difference contributes
        /// 0. Callers pass degree as i.
        /// </summary>
        private double CreateBSpline_CoefDerived( int i, double t, int index, int k, int j, int l, double[,] a, double[] knotWindow ) {
            if( ( knotWindow[i - j + k] - knotWindow[i + k] ) != 0.0 )
                return a[j - 1, k] * l * ( t - knotWindow[i - index + k] ) / ( knotWindow[i - j + k] - knotWindow[i + k] );
            else
                return 0;
        }

        /// <summary>
        /// The fixed 10x10 and 18-element tables hold degree up to 9, the highest IsBSpline allows.
        /// Knots past the end read as 0.
        /// </summary>
        private void CreateBSpline_CoefDerived( CADCollection<double> knots, int degree, int i, double value, ref double[] result ) {
            // The window starts at knots[span - degree + 1], so knotWindow[degree - 1] is
            // knots[span] and knotWindow[degree] is knots[span + 1].
            int n = i - degree + 1;
            double[,] a = new double[10, 10];
            double[] knotWindow = new double[18];

            for( int k = 0; k <= 2 * degree - 1; k++ ) {
                if( n < knots.Count )
                    knotWindow[k] = knots[n];
                else
                    knotWindow[k] = 0.0;
                n++;
            }

            a[0, 0] = 1.0;
            for( int j = 1; j <= degree; j++ ) {
                // For degree 1 this gives a[1,0] = (knots[span+1] - t) / width and a[1,1] = (t -
                // knots[span]) / width; with knots 0 and 2 and t = 0.5 that is 0.75 and 0.25.
                a[j, 0] = CreateBSpline_CoefDerived( degree, value, 0, 0, j, 1, a, knotWindow );
                for( n = 1; n <= j - 1; n++ ) {
                    a[j, n] = CreateBSpline_CoefDerived( degree, value, j, n - 1, j, -1, a, knotWindow ) + CreateBSpline_CoefDerived( degree, value, 0, n, j, 1, a, knotWindow );
                }
                a[j, j] = CreateBSpline_CoefDerived( degree, value, j, j - 1, j, -1, a, knotWindow );
            }

            // Row degree holds the basis values of the degree + 1 active controls, in the order
            // controlPoints uses.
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
        /// <summary>
        /// Cubic evaluation reads knots up to index n + 3, so the final knot is repeated until
        /// there are n + 4; this grows the caller's collection in place, e.g. 6 controls and 8
        /// knots get two copies appended.
        /// </summary>
        public void CreateSplineByKnots( IArrayPoints controls, CADCollection<double> knots, double incT ) {
            int n = controls.PointsCount();
            while( knots.Count - n < 4 ) { //Add several same points from the right
                knots.Add( knots[knots.Last] );
            }

            addPoint( list, controls.GetPoint( 0 ) );
            // Intervals start at 3 because CubicPointAt reads controls span - 3 through span; with
            // fewer than 4 controls only the two end points are emitted.
            for( int span = 3; span < n; span++ ) {
                // incT is a fraction of the interval width: from 2 to 4 with incT 0.25 the step is
                // 0.5, giving 2, 2.5, 3, 3.5; the start is rounded to float like the knot
                // comparisons in CoxDeBoorBasis.
                double value = (float)knots[span];
                double increment = incT * Math.Abs( knots[span + 1] - knots[span] );
                // The upper knot is never sampled; at the last knot the half-open degree-0 test
                // makes every basis 0, and the end comes from the control point added after the
                // loop.
                while( value < knots[span + 1] ) {
                    addPoint( list, CubicPointAt( controls, knots, span, value ) );
                    value += increment;
                }
            }
            addPoint( list, controls.GetPoint( n - 1 ) );

        }

        #region  Алгоритм Кокса - Де Бура (Cox - De Boor Algorithm)
        /// <summary>
        /// Degree 0 is 1 on the half-open range from knots[i] to knots[i+1], else 0; each higher
        /// degree blends two bases one degree lower, a term over zero knot width counting as 0.
        /// </summary>
        private double CoxDeBoorBasis( CADCollection<double> knots, int degree, int i, double value ) {
            double left, right, leftWidth, rightWidth, basis;

            if( degree == 0 && ( (float)knots[i] <= value && value < (float)knots[i + 1] ) ) {
                return 1.0;
            }
            else {
                if( degree == 0 ) {
                    return 0.0;
                }
                else {
                    leftWidth = (float)knots[i + degree] - (float)knots[i];
                    left = ( value - (float)knots[i] ) * CoxDeBoorBasis( knots, degree - 1, i, value );

                    if( leftWidth == 0.0 )
                        left = 0.0;
                    else
                        left /= leftWidth;

                    rightWidth = (float)knots[i + degree + 1] - (float)knots[i + 1];
                    right = ( (float)knots[i + degree + 1] - value ) * CoxDeBoorBasis( knots, degree - 1, i + 1, value );

                    if( rightWidth == 0.0 )
                        right = 0.0;
                    else
                        right /= rightWidth;

                    basis = left + right;
                }
            }
            return basis;
        }
        /// <summary>
        /// Sums controls i - 3 through i weighted by their cubic basis, in X, Y and Z alike.
        /// </summary>
        private DPoint CubicPointAt( IArrayPoints controls, CADCollection<double> knots, int i, double value ) {
            DPoint result = DPoint.Empty;
            for( int j = i - 3; j <= i; j++ ) {
                double a = CoxDeBoorBasis( knots, 3, j, value );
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
