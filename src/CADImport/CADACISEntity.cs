/*
 * Turns an encoded solid-model byte stream into child lines, ellipses and splines that this group
 * draws. LoadRawData first writes each byte or tagged value into rawData as text, putting
 * chrLineDelimiter before each value and passing every character through DecodeChar. Loaded later
 * runs DeXorise, splits the result into records and finds the first "transform" and "lump"
 * records. It then walks the references from lump to shell, face, loop, coedge and edge, and
 * builds one child for each edge curve. The helpers share cursors and scratch fields such as
 * sLine, _readPos, _edgeEnds, bFlipped, _AttributesPos and isParsing, so they only work in the
 * order Loaded calls them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace CADImport
{
    //-----------------------------------------------------------------------------
    [Serializable]
    public class CADMPolygon : CADHatch
    {
        /// <summary>
        /// Fill colour of the polygon. In the shown code it is only read and written through
        /// FillColor and copied by AssignEntity.
        /// </summary>
        private Color fFillColor;
        /// <summary>
        /// Added to each boundary vertex when CopyForward or CopyBackward fills CadVertices.
        /// </summary>
        private CAD2DPoint fOffset;

        //-----------------------------------------------------------------------------
        public CADMPolygon() : base()
        {
            // The polygon starts closed, and AssignEntity sets this again after the base copy.
            fClosed = true;
        }

        //-----------------------------------------------------------------------------
        public Color FillColor
        {
            get { return fFillColor; }
            set { fFillColor = value; }
        }

        //-----------------------------------------------------------------------------
        public CAD2DPoint Offset
        {
            get { return fOffset; }
            set { fOffset = value; }
        }

        //-----------------------------------------------------------------------------
        public override bool Visibility
        {
            // Reads true only when both the entity and its line are visible. The setter changes
            // only fVisibility, so setting true can still read false while fLineVisibility is
            // false.
            get { return fVisibility && fLineVisibility; }
            set { fVisibility = value; }
        }

        //-----------------------------------------------------------------------------
        public override EntityType EntType
        {
            get { return EntityType.MPolygon; }
        }

        //-----------------------------------------------------------------------------
        public override void AssignEntity(CADEntity source)
        {
            // The base class copies the hatch data first. Fill colour and offset are copied only
            // from another CADMPolygon; any other source leaves them unchanged.
            base.AssignEntity(source);
            if (source is CADMPolygon)
            {
                CADMPolygon polygon = source as CADMPolygon;
                fFillColor = polygon.fFillColor;
                fOffset = polygon.fOffset;
                // Sets fClosed again after the base copy, so an assigned polygon stays closed
                // whatever the source held.
                fClosed = true;
            }
        }

        //-----------------------------------------------------------------------------
        protected override void CopyForward()
        {
            // The loop bound is inclusive, so MaxVertex is the last boundary index. Each boundary
            // point is appended with fOffset added, and CadVertices is not cleared first.
            for (int i = 0; i <= MaxVertex; i++)
            {
                CadVertices.Add(Boundaries[i] + fOffset);
            }
        }

        //-----------------------------------------------------------------------------
        protected override void CopyBackward()
        {
            // Same as CopyForward, but it walks from MaxVertex down to 0, so the appended vertices
            // come out in reverse order.
            for (int i = MaxVertex; i >= 0; i--)
            {
                CadVertices.Add(Boundaries[i] + fOffset);
            }
        }
    }

    //-----------------------------------------------------------------------------
    [Serializable]
    public class CADACISEntity : CADGroup
    {
        #region Constants
        /// <summary>
        /// Ends a record in the decoded text. DecodeToken writes it for tag 17, and DeXorise
        /// expands it into the record terminator plus a line break.
        /// </summary>
        private const char chrAttribDelimiter = '#';
        /// <summary>
        /// Comes before every field that DecodeToken writes. ReadField, GetField and PositionAfter
        /// split records on this character.
        /// </summary>
        private const char chrLineDelimiter = '\x007F';
        /// <summary>
        /// These tokens are found with IndexOf, as substrings of a record or field. The exception
        /// is AddSpline, which compares one whole field with OpenToken and PeriodicToken.
        /// </summary>
        internal static readonly string BldcurToken = "bldcur";
        internal static readonly string BodyToken = "body";
        internal static readonly string ClosedToken = "closed";
        internal static readonly string ColorAttribToken = "color-adesk-attrib";
        internal static readonly string ConeSurfaceToken = "cone-surface";
        internal static readonly string EdgeToken = "edge";
        internal static readonly string EllipseCurveToken = "ellipse-curve";
        internal static readonly string ExactcurToken = "exactcur";
        internal static readonly string FaceToken = "face";
        internal static readonly string IntcurveCurveToken = "intcurve-curve";
        internal static readonly string LoopToken = "loop";
        internal static readonly string LumpToken = "lump";
        internal static readonly string NubsToken = "nubs";
        internal static readonly string NurbsToken = "nurbs";
        internal static readonly string OpenToken = "open";
        internal static readonly string ParcurToken = "parcur";
        internal static readonly string PeriodicToken = "periodic";
        internal static readonly string PlaneSurfaceToken = "plane-surface";
        internal static readonly string PointToken = "point";
        /// <summary>
        /// Prefix of a record reference written for tag 12, for example "$12". GetReference drops
        /// the first character and parses the rest as a record index.
        /// </summary>
        internal static readonly string DollarToken = "$";
        internal static readonly string ReversedToken = "reversed";
        internal static readonly string StraightCurveToken = "straight-curve";
        internal static readonly string SurfIntCurToken = "surfintcur";
        internal static readonly string TorusSurfaceToken = "torus-surface";
        internal static readonly string TransformToken = "transform";
        internal static readonly string VertexToken = "vertex";
        #endregion Constants

        /// <summary>
        /// When true, an intcurve record that contains "parcur" or "exactcur" is read as having a
        /// weight after every control point.
        /// </summary>
        internal bool useControlPoints;
        /// <summary>
        /// Holds the colour, line type and layer given to every child curve. The Color property
        /// reads and writes through it.
        /// </summary>
        internal CADPenLine penLine;
        /// <summary>
        /// The decoded records, one per line; a reference "$n" names the record at index n. It is
        /// filled in Loaded and cleared in that method's finally block.
        /// </summary>
        private List<string> _SubStringsList;
        /// <summary>
        /// Matrix read from the first record that contains "transform". It is applied to points,
        /// ellipse centres and spline control points.
        /// </summary>
        private CADMatrix _Transform;
        /// <summary>
        /// Copy of _Transform with its offset set to DPoint.Empty. It is used for direction vectors
        /// such as the ellipse extrusion and major axis, which must not be moved.
        /// </summary>
        private CADMatrix _TransformWithoutOffset;
        /// <summary>
        /// Record indices visited while one vertex is resolved. GetCoordinates uses it to detect a
        /// reference loop, and LoadEdge clears it between the two endpoints.
        /// </summary>
        private List<int> _Edges;

        /// <summary>
        /// Set by LoadCoedge when the coedge record contains "reversed". AddLine uses it to swap
        /// the endpoints, and SetFlip writes it into the curve flags.
        /// </summary>
        private bool bFlipped;
        /// <summary>
        /// Shared scratch text. DeXorise sets it to the record terminator; AddEllipse and AddSpline
        /// set it to the text that _readPos walks through.
        /// </summary>
        private string sLine;
        private string _curveRecord;

        /// <summary>
        /// Length of rawData in Loaded and DeXorise. AddEllipse reuses it as the length of the
        /// curve record.
        /// </summary>
        private int _LexSize;
        /// <summary>
        /// Cursor into sLine used by GetCoords, SeekDouble, GetDouble and ReadNextNumber. ReadField
        /// can reset it to 0 when no delimiter follows it.
        /// </summary>
        private int _readPos;
        /// <summary>
        /// Reused in AddSpline: first the position after "bldcur", then -2 when the curve must be
        /// skipped, and finally a 0/1 flag for "surfintcur".
        /// </summary>
        private int _DelimPos;
        private int _fieldLength;
        private int _AttrCount;
        /// <summary>
        /// 1 when the curve record contains "exactcur" but not "periodic", otherwise 0.
        /// </summary>
        private int _ExactCurve;

        private DPoint _arcStart;
        private DPoint _arcEnd;
        private DPoint _controlPoint;
        private double _readValue;

        private int _tokenEnd;
        private string _Token;
        // By default it is true
        internal bool isParsing = true;
        /// <summary>
        /// Encoded text built by LoadRawData and read by Loaded. AssignEntity copies only the
        /// reference, so the source and the copy share one builder.
        /// </summary>
        internal StringBuilder rawData = new StringBuilder();
        private StringBuilder _decodedText = new StringBuilder();

        /// <summary>
        /// Start point [0] and end point [1] of the current edge, with _Transform already applied
        /// by GetPoint.
        /// </summary>
        private DPoint[] _edgeEnds = new DPoint[2];
        /// <summary>
        /// Field positions inside a record: [0] is the type name field, and [1] to [4] are the
        /// reference or coordinate fields. Loaded sets them to 2..5, or to 4..7 for the wider
        /// layout.
        /// </summary>
        private int[] _AttributesPos = new int[5];

        //-----------------------------------------------------------------------------
        public override void Dispose()
        {
            // Disposes the pen line and drops the encoded text and the records before the base
            // class disposes the children.
            CADConst.DisposeObject(penLine);
            penLine = null;
            rawData = null;
            if(_SubStringsList != null)
            {
                _SubStringsList.Clear();
            }
            _SubStringsList = null;
            base.Dispose();
        }
        #region Attributes
        //-----------------------------------------------------------------------------
        public override bool Selected
        {
            //---------------------------------------------------------------------
            get
            {
                // Reading the property has a side effect: while this entity is not selected, every
                // child is also marked as not selected.
                if (!fSelected)
                {
                    foreach (CADEntity child in fEntities)
                    {
                        child.Selected = false;
                    }
                }
                return fSelected;
            }
            //---------------------------------------------------------------------
            set 
            {
                // Passes the new state to every child, so selecting the group selects all its
                // curves.
                fSelected = value;
                foreach (CADEntity child in fEntities)
                {
                    child.Selected = value;
                }
            }
        }
        #endregion Attributes

        //-----------------------------------------------------------------------------
        public CADACISEntity() : base()
        {
            // Each instance gets its own pen line. useControlPoints starts true, which makes
            // exactcur and parcur splines read weights.
            penLine = new CADPenLine();
            useControlPoints = true;

            _Transform = default(CADMatrix);
            _TransformWithoutOffset = default(CADMatrix);
            _Edges = null;
        }
        //-----------------------------------------------------------------------------
        public override bool AddEntity(CADEntity E)
        {
            // Appends the child without any check and always reports success.
            fEntities.Add(E);
            return true;
        }
        //-----------------------------------------------------------------------------
        public override void AssignEntity(CADEntity source)
        {
            // The children are cleared rather than copied, because Loaded rebuilds them from the
            // shared rawData.
            base.AssignEntity(source);
            if (source is CADACISEntity)
            {
                CADACISEntity ac = (CADACISEntity)source;
                fEntities.Clear();
                rawData = ac.rawData;
                penLine.AssignEntity(ac.penLine);
                useControlPoints = ac.useControlPoints;
            }
        }
        //-----------------------------------------------------------------------------
        public override void SetLType(CADEntity Value)
        {
            // The line type goes to the pen line, which AddLine, AddEllipse and AddSpline copy to
            // each child.
            penLine.SetLType(Value);
        }
        //-----------------------------------------------------------------------------
        public override Color Color
        {
            get { return penLine.Color; }
            set { penLine.Color = value; }
        }

        //-----------------------------------------------------------------------------
        private void SetFlip(CADPolylineBase Value, bool flip)
        {
            // Clears bit 3 (mask 0xf7) and sets it from the bFlipped field. For example, Flags
            // 0x0F becomes 0x07 when bFlipped is false and stays 0x0F when it is true.
            Value.Flags = (Value.Flags & 0xf7) | Convert.ToByte(bFlipped) << 3;
        }

        //-----------------------------------------------------------------------------
        private double GetDoubleValue(string s, double defaultValue)
        {
            // Any parse failure, including a null string, returns defaultValue instead of
            // throwing.
            double R;
            try
            {
                R = double.Parse(s, CADConst.ciNumberFormat);
            }
            catch
            {
                R = defaultValue;
            }
            return R;
        }
        //-----------------------------------------------------------------------------
        private int PositionAfter(char ch, string text, int begin)
        {
            // Returns the index just after the next ch at or after begin, or 0 when there is none
            // or begin is past the end. For "ab\x7Fc" with begin 0 it returns 3. Because 0 means
            // "not found", callers test for a value greater than 0.
            int pos = -1;
            if (text.Length >= begin)
            {
                pos = text.IndexOf(ch, begin);
                if (pos != -1)
                {
                    return pos + 1;
                }
            }
            return 0;
        }

        //-----------------------------------------------------------------------------
        private string ReadField(string Filestring, int begin, ref int stringLength)
        {
            // Reads from begin up to the next delimiter and returns the number of characters
            // consumed, delimiter included. For "\x7F12\x7F3": begin 0 gives "" and 1, begin 1
            // gives "12" and 3, and begin 4 finds no delimiter, so it returns "" and -4. Adding -4
            // moves the caller's cursor back to 0.
            stringLength = PositionAfter(chrLineDelimiter, Filestring, begin) - begin - 1;
            string field = string.Empty;
            if (stringLength > 0)
            {
                if (Filestring.Length - begin >= stringLength)
                {
                    field = Filestring.Substring(begin, stringLength);
                }
            }
            stringLength = stringLength + 1;
            return field;
        }
        //-----------------------------------------------------------------------------
        private bool GetDouble(string text, ref int begin, ref double V)
        {
            string S;
            int I = 0;
            // The cursor moves past the field even when the field is not numeric; V is then left
            // unchanged and false is returned.
            S = ReadField(text, begin, ref I);
            begin = begin + I;
            if (IsDouble(S))
            {
                V = double.Parse(S, CADConst.ciNumberFormat);
                return true;
            }
            else
            {
                return false;
            }
        }

        //-----------------------------------------------------------------------------
        private bool SeekDouble(string text, ref int begin, ref double V)
        {
            // Reads field after field until one is numeric, trying at most text.Length + 1 times.
            // Since ReadField sends the cursor back to 0 at the end, the search can go on from the
            // start of the text.
            for (int n = 0; n <= text.Length; n++)
            {
                if (GetDouble(text, ref begin, ref V))
                {
                    return true;
                }
            }
            return false;
        }

        //-----------------------------------------------------------------------------
        private bool SeekInt(string S, ref int begin, ref int V)
        {
            // Same search as SeekDouble, but only for fields made entirely of digits.
            for (int n = 0; n <= S.Length; n++)
            {
                if (GetInt(S, ref begin, ref V))
                {
                    return true;
                }
            }
            return false;
        }

        //-----------------------------------------------------------------------------
        private bool IsDouble(string s)
        {
            // Checks only which characters appear, not their order. A field such as "1e" passes
            // here, and double.Parse then throws in GetDouble; LoadCurveData catches that
            // exception for curves.
            if ((s == null) || (s == string.Empty) || (s.Length < 0))
            {
                return false;
            }
            for (int i = 0; i < s.Length; i++)
            {
                if (!(char.IsNumber(s[i]) || s[i] == '.' || s[i] == '-' || s[i] == 'e' || s[i] == 'E'))
                {
                    return false;
                }
            }
            return true;
        }

        //-----------------------------------------------------------------------------
        private bool GetInt(string S, ref int begin, ref int V)
        {
            // Advances the cursor like GetDouble. Convert.ToInt32 throws for digit strings beyond
            // the int range.
            string substring;
            int I = 0;
            substring = ReadField(S, begin, ref I);
            begin = begin + I;
            if (IsInteger(substring))
            {
                V = Convert.ToInt32(substring);
                return true;
            }
            return false;
        }
        //-----------------------------------------------------------------------------
        private bool IsInteger(string s)
        {
            // Accepts digits only, so a negative number such as "-1" is rejected.
            if ((s == null) || (s == string.Empty))
            {
                return false;
            }
            for (int i = 0; i < s.Length; i++)
            {
                if (!(char.IsNumber(s[i])))
                {
                    return false;
                }
            }
            return true;
        }

        //-----------------------------------------------------------------------------
        private void DeXorise()
        {
            // Rebuilds the text by XOR-ing each character of rawData with 0x5f. It drops NUL, CR
            // and LF characters, and it replaces each decoded '#' with a record terminator.
            char C;
            StringBuilder result = new StringBuilder(_LexSize);

            // The terminator is '#', the field delimiter, then CR and LF. It is appended directly,
            // so its line break survives even though decoded CR and LF are dropped, and SplitLines
            // cuts one record there.
            sLine = string.Empty + chrAttribDelimiter + chrLineDelimiter + "\r\n";
            for (int i = 0; i < _LexSize; i++)
            {
                // Convert.ToByte throws OverflowException for a character above 255. DeXorise runs
                // before the try block in Loaded, so that exception leaves Loaded.
                C = Convert.ToChar(Convert.ToByte(this.rawData[i]) ^ 0x5f);
                switch (C)
                {
                    case '\0':
                        continue;
                    case chrAttribDelimiter:
                        result.Append(sLine);
                        continue;
                    case '\n':
                        continue;
                    case '\r':
                        continue;
                }
                result.Append(C);
            }
            _decodedText = result;
        }
        //-----------------------------------------------------------------------------
        private DPoint GetCoords()
        {
            // The first coordinate comes from SeekDouble, which skips non-numeric fields. Y and Z
            // come from the next two fields and stay 0 if those are not numeric. If no number is
            // found at all, FormatException is thrown.
            double[] f = { 0, 0, 0 };
            if (!SeekDouble(sLine, ref _readPos, ref f[0]))
            {
                throw new FormatException();
            }
            GetDouble(sLine, ref _readPos, ref f[1]);
            GetDouble(sLine, ref _readPos, ref f[2]);
            return new DPoint(f[0], f[1], f[2]);
        }
        //-----------------------------------------------------------------------------
        private void AddLine(CADConverter Convertor)
        {
            CADLine Line = new CADLine();
            // OnCreate is called before any property is set, and Loads is called after, once the
            // line is complete.
            Convertor.OnCreate(Line);

            Line.LineTypeScale = LineTypeScale;
            Line.Color = penLine.Color;
            Line.LineType = penLine.LineType;
            Line.Layer = Layer;
            // bFlipped swaps the endpoints. When false, Point is _edgeEnds[0] and Point1 is
            // _edgeEnds[1]; when true, the two are swapped.
            Line.Point = _edgeEnds[Convert.ToInt32(bFlipped)];
            Line.Point1 = _edgeEnds[Convert.ToInt32(!bFlipped)];
            Convertor.Loads(Line);
            fEntities.Add(Line);
        }

        //-----------------------------------------------------------------------------
        private double GetAngleFromPoint(double y, double x)
        {
            // This returns the angle in degrees (0..360) of the vector (x, y), using the signs to
            // pick the quadrant. For example (-1, 1) gives 180 - 45 = 135. A near-zero x gives
            // 90, or 270 when y is negative.
            double absX = Math.Abs(x);
            double absY = Math.Abs(y);
            double a;
            // Sign flags: X is 1 when x is negative and Y is 1 when y is negative.
            Point negative = new Point(Convert.ToInt32((x) < 0),
            Convert.ToInt32((y) < 0));
            if (absX < 1e-06)
            {
                a = (90) + ((180) * negative.Y);
            }
            else
            {
                a = (180 / Math.PI) * Math.Atan(absY / absX);
                // The key is 2·negX + negY. Key 0 keeps the first-quadrant angle, 1 gives 360 − a,
                // 2 gives 180 − a and 3 gives 180 + a. For (1, −1), key 1 gives 360 − 45 = 315.
                switch ((negative.X << 1) + negative.Y)
                {
                    case 1:
                        {
                            a = (360) - a;
                            break;
                        }

                    case 2:
                        {
                            a = (180) - a;
                            break;
                        }

                    case 3:
                        {
                            a = (180) + a;
                            break;
                        }

                }
            }
            return a;
        }

        //-----------------------------------------------------------------------------
        private double GetAngle(CADEllipse ellipse, DPoint arcPoint)
        {
            // Projects the point, taken relative to the centre, onto the unit X/Y major axis and
            // onto its normal, and divides the normal part by Ratio to get the ellipse parameter
            // angle. The 1024 factor is in both arguments, so it cancels in the arctangent. For
            // centre (0,0), SMAxis (2,0), Ratio 0.5 and point (0,1), the arguments are 1024 and 0,
            // which gives 90.
            double len = Math.Sqrt(ellipse.SMAxis.X * ellipse.SMAxis.X + ellipse.SMAxis.Y * ellipse.SMAxis.Y);
            double Vy;
            double Vx;
            double Dy;
            double Dx;
            if (Math.Abs(len) > 1e-10)
            {
                Vy = ellipse.SMAxis.Y / len;
                Vx = ellipse.SMAxis.X / len;
            }
            else
            {
                // A major axis of almost zero length has no direction, so 90 degrees is returned.
                return 90.0;
            }
            Dx = arcPoint.X - ellipse.Point.X;
            Dy = arcPoint.Y - ellipse.Point.Y;
            return GetAngleFromPoint((1024.0 * (Dy * Vx - Dx * Vy)) / (len * ellipse.Ratio),
                     (1024.0 * (Dx * Vx + Dy * Vy)) / len);
        }

        //-----------------------------------------------------------------------------
        private void AddEllipse(int recordIndex, CADConverter Convertor)
        {
            _curveRecord = _SubStringsList[recordIndex];
            CADEllipse Ellipse = new CADEllipse();
            Convertor.OnCreate(Ellipse);
            // The endpoints already carry the full transform (GetPoint), like the centre below.
            _arcStart = _edgeEnds[0];
            _arcEnd = _edgeEnds[1];
            _LexSize = _curveRecord.Length;
            int count = 0;
            // Skips the type field and then _AttributesPos[1] − 1 more delimiters, so the geometry
            // starts after the reference fields. If a delimiter is missing, _readPos is 0 and the
            // whole record is scanned.
            _readPos = PositionAfter(chrLineDelimiter, _curveRecord, 1);
            while (_readPos > 0 && count < (_AttributesPos[1] - 1))
            {
                count++;
                _readPos = PositionAfter(chrLineDelimiter, _curveRecord, (_readPos + 1));
            }
            // sLine becomes the rest of the record, so the reading below starts again at 0.
            sLine = _curveRecord.Substring(_readPos, (_LexSize - _readPos));
            _readPos = 0;
            // Three triples follow in order: the centre, which gets the full transform, then the
            // extrusion and the major axis, which get the transform without offset. The axis ratio
            // comes last.
            Ellipse.Point = _Transform.PtXMat(GetCoords());
            Ellipse.Extrusion = _TransformWithoutOffset.PtXMat(GetCoords());
            Ellipse.SMAxis = _TransformWithoutOffset.PtXMat(GetCoords());
            if (!SeekDouble(sLine, ref _readPos, ref _readValue))
            {
                throw new FormatException();
            }
            Ellipse.Ratio = _readValue;
            // When the ellipse is extruded, the axes and both arc endpoints go through the same
            // pre-extrusion. This puts them in the same plane before GetAngle compares them.
            if (DPoint.Extruded(Ellipse.Extrusion))
            {
                CADExtrusion.DoPreExtrusion(ref Ellipse.SMAxis, Ellipse.Extrusion);
                CADExtrusion.DoPreExtrusion(ref Ellipse.ClcAxis, Ellipse.Extrusion);
                CADExtrusion.DoPreExtrusion(ref _arcStart, Ellipse.Extrusion);
                CADExtrusion.DoPreExtrusion(ref _arcEnd, Ellipse.Extrusion);
            }
            // The angles come from the edge endpoints that LoadEdge resolved, not from the curve
            // record.
            Ellipse.StartAngle = GetAngle(Ellipse, _arcStart);
            Ellipse.EndAngle = GetAngle(Ellipse, _arcEnd);
            Ellipse.LineTypeScale = LineTypeScale;
            Ellipse.Color = penLine.Color;
            Ellipse.LineType = penLine.LineType;
            Ellipse.Layer = Layer;
            Ellipse.Closed = false;
            Convertor.Loads(Ellipse);
            // SetFlip runs after Loads, so the flag bit is set last.
            SetFlip(Ellipse, bFlipped);
            fEntities.Add(Ellipse);
        }
        //-----------------------------------------------------------------------------
        private int ReadNextNumber(ref double value)
        {
            do
            {
                // Skips empty fields. If no further delimiter exists, _tokenEnd becomes −1 and
                // Substring throws, which LoadCurveData catches.
                _tokenEnd = PositionAfter(chrLineDelimiter, sLine, _readPos) - 1;
                _Token = sLine.Substring(_readPos, (_tokenEnd - _readPos));
                _readPos = (_tokenEnd + 1);
            }
            while ((_Token.Length == 0) && (_readPos < sLine.Length));
            // GetDoubleValue returns NaN when the token is not a number
            value = GetDoubleValue(_Token, double.NaN);
            if (double.IsNaN(value))
            {
                // A non-numeric token gives 0.0 with the result 1, which ends the control-point
                // read in AddSpline.
                value = 0.0;
                return 1;
            }
            return 0;
        }
        //-----------------------------------------------------------------------------
        private void AddSpline(int recordIndex, CADConverter Convertor)
        {
            int i = 0;
            int degree = 0;
            CADSpline Spline;
            bool hasWeights;
            double v;

            _curveRecord = _SubStringsList[recordIndex];
            // An optional "bldcur" header comes before the spline data.
            _DelimPos = _curveRecord.IndexOf(BldcurToken);
            bool hasBldcur = _DelimPos != -1;
            #region Header Of Curve
            if (hasBldcur)
            {
                // Reads the "bldcur" field only to learn its length, so that _DelimPos can move
                // past it.
                ReadField(_curveRecord, _DelimPos, ref _fieldLength);
                _DelimPos = _DelimPos + _fieldLength;
                sLine = ReadField(_curveRecord, _DelimPos, ref _AttrCount);

                // _DelimPos becomes −2 when the field right after "bldcur" is exactly "open" or
                // "periodic". That value suppresses the spline below.
                if ((sLine != OpenToken) && (sLine != PeriodicToken))
                {
                    _DelimPos = _DelimPos + _fieldLength;
                }
                else
                {
                    _DelimPos = -2;
                }
            }
            #endregion
            #region block Spline Data / Curves
            // Reading starts at the first "open", otherwise the first "periodic", otherwise the
            // first "closed" in the record.
            sLine = _curveRecord;
            _readPos = sLine.IndexOf(OpenToken);
            if (_readPos == -1)
            {
                _readPos = sLine.IndexOf(PeriodicToken);
            }
            if (_readPos == -1)
            {
                _readPos = sLine.IndexOf(ClosedToken);
            }
            if ((_readPos != -1) && (_DelimPos != -2))
            {
                Spline = new CADSpline();
                Convertor.OnCreate(Spline);
                int knotTotal = 0;
                _AttrCount = _readPos;
                // The first all-digit field after the marker is used as a countdown of knot pairs.
                // A value larger than the record length is rejected with FormatException.
                if (!SeekInt(sLine, ref _readPos, ref degree) || degree > sLine.Length)
                {
                    throw new FormatException();
                }
                int max = degree + 2;
                // Reads value/multiplicity pairs until the countdown reaches 0. For example,
                // countdown 2 with pairs (0,4) and (1,4) stores each knot 5 times and gives
                // knotTotal 8. At least one pair is always read.
                while (true)
                {
                    if (!SeekDouble(sLine, ref _readPos, ref _readValue))
                    {
                        throw new FormatException();
                    }
                    {
                        // The return value is not checked: if the field is not all digits, i keeps
                        // its previous value.
                        GetInt(sLine, ref _readPos, ref i);
                        // Each knot value is stored once for each unit of its multiplicity, plus
                        // once more when the multiplicity is above 1. For example, knot 0 with
                        // multiplicity 3 is stored 4 times. knotTotal counts only the
                        // multiplicity units.
                        if (i > 1)
                        {
                            Spline.StoreKnotToList((float)_readValue);
                        }
                        while (i > 0)
                        {
                            Spline.StoreKnotToList((float)_readValue);
                            i = i - 1;
                            knotTotal = knotTotal + 1;
                        }
                        degree = degree - 1;
                        if (degree <= 0)
                        {
                            break;
                        }
                    }
                }
                // i is reused as a 0/1 flag for a "parcur" record.
                i = Convert.ToInt32(sLine.IndexOf(ParcurToken) != -1);
                _ExactCurve = Convert.ToInt32((sLine.IndexOf(ExactcurToken) != -1)
                        && (sLine.IndexOf(PeriodicToken) == -1));
                _DelimPos = Convert.ToInt32(sLine.IndexOf(SurfIntCurToken) != -1);
                // The "nurbs" token marks records that store a weight after every control point.
                hasWeights = sLine.IndexOf(NurbsToken) > -1;

                // At least two stored knots are needed, or three when a "bldcur" header was
                // present; otherwise no spline is made.
                if (Spline.Knots != null && Spline.Knots.Count >= (2 + Convert.ToInt32(hasBldcur)))
                {
                    degree = max;
                    if (knotTotal == degree && _ExactCurve != 0)
                    {
                        degree--;
                    }
                    if (_DelimPos != 0)
                    {
                        degree = knotTotal - 2;
                    }
                    // When hasWeights is true, a weight double follows every control point and is read
                    // into _readValue, then discarded.
                    hasWeights = hasWeights || ((_ExactCurve != 0 || i != 0) && useControlPoints);

                    // Each pass reads three numbers as one control point and transforms it with
                    // _Transform, then skips the weight when hasWeights is true. With weights, the
                    // fields 1,2,3,0.5,4,5,6,1 give the controls (1,2,3) and (4,5,6). The loop
                    // stops when the cursor reaches the end of sLine.
                    do
                    {
                        degree = 0;
                        this._controlPoint = default(DPoint);
                        // This reads up to three consecutive numbers as X, Y and Z. The loop's
                        // step expression reads _controlPoint[degree] after incrementing degree;
                        // this happens before the degree < 3 test, so it indexes 3 on the third
                        // pass.
                        for (v = 0.0; degree < 3 && ReadNextNumber(ref v) == 0;
                             degree++, v = this._controlPoint[degree])
                        {
                            this._controlPoint[degree] = v;
                        }
                        // A point with fewer than three numbers is dropped, and it ends the list.
                        if (degree < 3)
                        {
                            break;
                        }
                        Spline.Controls.Add(_Transform.PtXMat(this._controlPoint));
                        if (hasWeights)
                        {
                            GetDouble(sLine, ref _readPos, ref _readValue);
                        }
                    } while (_readPos < sLine.Length);
                    // A curve with fewer than two control points is discarded.
                    if (Spline.ControlCount < 2)
                    {
                        Spline = null;
                    }
                }
                else
                {
                    Spline = null;
                }
                if (Spline != null)
                {
                    // Style comes from the pen line, as for lines and ellipses. The spline is
                    // added only after Loads.
                    Spline.LineTypeScale = LineTypeScale;
                    Spline.Color = penLine.Color;
                    Spline.LineType = penLine.LineType;
                    Spline.Layer = Layer;
                    Convertor.Loads(Spline);
                    SetFlip(Spline, bFlipped);
                    fEntities.Add(Spline);
                }
            }

            #endregion
        }

        //-----------------------------------------------------------------------------
        private string GetField(string record, int pos)
        {
            // Returns field pos, counting from 0, with fields separated by the delimiter. For
            // "a\x7Fbc\x7Fd", pos 0 gives "a" and pos 1 gives "bc". A field with no delimiter
            // after it makes Substring throw, and a pos beyond that field returns a single space.
            int fieldStart, nextStart, fieldNo;
            string field = " ";
            nextStart = 0;
            fieldNo = -1;
            do
            {
                fieldStart = nextStart + 1;
                nextStart = PositionAfter(chrLineDelimiter, record, fieldStart);
                fieldNo = fieldNo + 1;
                if (fieldNo == pos)
                {
                    field = record.Substring(fieldStart - 1, nextStart - fieldStart);
                    break;
                }
            }
            while (nextStart != 0);
            return field;
        }


        //-----------------------------------------------------------------------------
        private int GetAttributeCount(string line)
        {
            // Counts the delimiters found from index 1 on. The search starts again at chrPos + 1,
            // so a delimiter that directly follows another is not counted.
            int i = 0;
            int chrPos = PositionAfter(chrLineDelimiter, line, 1);
            while (chrPos > 0)
            {
                chrPos = PositionAfter(chrLineDelimiter, line, (chrPos + 1));
                i++;
            }
            // Each of "rotate", "reflect" and "shear" that appears anywhere in the line lowers the
            // count by one.
            i -= Convert.ToInt32(line.Contains("rotate"));
            i -= Convert.ToInt32(line.Contains("reflect"));
            i -= Convert.ToInt32(line.Contains("shear"));

            return i;
        }

        //-----------------------------------------------------------------------------
        // Returns the record index that field fieldNo of record recordIndex refers to ("$n").
        private int GetReference(int recordIndex, int fieldNo)
        {
            // Drops the first character and parses the rest: "$12" gives 12 and "$-1" gives −1,
            // which the load loops treat as the end. A "#" field leaves an empty string, and
            // Convert.ToInt32 throws on it.
            string s = GetField(_SubStringsList[recordIndex], fieldNo);
            s = s.Remove(0, 1);
            return Convert.ToInt32(s);
        }

        //-----------------------------------------------------------------------------
        private CADMatrix GetTransform(int recordIndex)
        {
            string st = _SubStringsList[recordIndex];
            // Reads 12 consecutive fields, starting 14 before the attribute count, into rows 0..3
            // and columns 0..2. The break at i + x == 5 stops after the last cell. With a count of
            // 20, fields 6..17 are used: row 0 from fields 6–8 and row 3 from fields 15–17. A
            // field that is not numeric gives 0.
            int N = GetAttributeCount(st) - 14;
            CADMatrix B;
            B = default(CADMatrix);
            for (int i = 0; i < 4; i++)
            {
                for (int x = 0; x < 3; x++)
                {
                    B[i, x] = GetDoubleValue(GetField(st, N), 0);
                    if ((i + x) == 5)
                    {
                        break;
                    }
                    N = N + 1;
                }
            }
            return B;
        }

        //-----------------------------------------------------------------------------
        private DPoint GetPoint(int recordIndex)
        {
            DPoint T;
            T = default(DPoint);
            int V = 0;
            // This local sLine hides the shared field, so reading a point does not disturb the
            // text that _readPos walks through.
            string sLine = _SubStringsList[recordIndex];
            string s = GetField(sLine, _AttributesPos[1]);
            T.X = GetDoubleValue(s, V);
            s = GetField(sLine, _AttributesPos[2]);
            T.Y = GetDoubleValue(s, V);
            s = GetField(sLine, _AttributesPos[3]);
            T.Z = GetDoubleValue(s, V);
            // Fields that are not numeric give 0. The point is returned with the full transform
            // applied.
            return _Transform.PtXMat(T);
        }

        //-----------------------------------------------------------------------------
        private bool IsVisited(int index, List<int> visited)
        {
            return visited != null && visited.IndexOf(index) > -1;
        }
        //-----------------------------------------------------------------------------
        private DPoint GetCoordinates(int index, List<int> visited)
        {
            // Nothing is resolved once isParsing is false, so DPoint.Empty is returned.
            DPoint T = DPoint.Empty;
            if (isParsing)
            {
                int pointRef;
                string sLine = _SubStringsList[index];
                // find '#' in subString 
                if (sLine.IndexOf(CADConst.HashChar) == -1)
                {
                    // For a record without '#', the reference is the number just before the '#'
                    // position that GetTrailingNumber looks for. When that number is 0, parsing
                    // stops.
                    pointRef = GetNextIndex(index);
                    isParsing = pointRef != 0;
                }
                else
                {
                    // Otherwise the vertex's point reference is the last field before '#'.
                    pointRef = GetReference(index, GetAttributeCount(sLine) - 2);
                }
                // A record whose type field contains "point" gives the coordinates. Any other
                // record is followed again, and each record it passes through is remembered.
                if (GetField(_SubStringsList[pointRef], _AttributesPos[0]).IndexOf(PointToken) != -1)
                {
                    T = GetPoint(pointRef);
                }
                else if (!IsVisited(pointRef, visited))
                {
                    // The list is created on the first step, so the indices of one chain are kept
                    // across the recursion.
                    if (visited == null)
                    {
                        visited = new List<int>(64);
                    }
                    visited.Add(pointRef);
                    T = GetCoordinates(pointRef, visited);
                }
                else
                {
                    // Reaching a record twice means the chain loops. Parsing stops and the
                    // exception unwinds to Loaded, which discards all children.
                    isParsing = false;
                    throw new Exception("Is Equal input and output vertexes");
                }
            }
            return T;
        }
        //-----------------------------------------------------------------------------
        private int GetNextIndex(int index)
        {
            // Any text that cannot be converted, such as "1,2", gives 0, which GetCoordinates
            // treats as the end.
            string s = GetTrailingNumber(_SubStringsList[index]);
            try
            {
                return Convert.ToInt32(s);
            }
            catch
            {
                return 0;
            }
        }
        //-----------------------------------------------------------------------------
        private string GetTrailingNumber(string sLine)
        {
            //  0123456789,.-
            ArrayList numberChars = new ArrayList(new Char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', ',', '.', '-' });
            // Scans left from two characters before '#' over digits, ',', '.' and '-'. For
            // "x\x7F$12\x7F#" this stops at '$' and returns "12". With no '#', or a scan that
            // reaches index 0, the result is "0".
            int spos = sLine.IndexOf(chrAttribDelimiter);
            int pos2;

            if (spos > -1)
            {
                pos2 = spos - 1;
            }
            else
            {
                pos2 = 0;
            }
            //---------------------------------------------------
            // algorythm : move the pointer (spos) to the left as long as the char "spos" is 
            //             in (contained) in numberChars.
            //---------------------------------------------------
            spos = pos2 - 1; //  spos-1
            while (spos > 0 && numberChars.IndexOf(sLine[spos]) != -1)
            {
                spos--;
            }
            // create substring
            string number;
            if (spos > 0)
            {
                spos++;
                number = sLine.Substring(spos, pos2 - spos);
            }
            else
            {
                number = "0";
            }
            return number;
        }
        //-----------------------------------------------------------------------------
        private void LoadCurveData(int recordIndex, CADConverter Convertor)
        {
            // Picks the curve kind from the record's type field.
            string[] acisCurveItems = { EllipseCurveToken, IntcurveCurveToken, StraightCurveToken };
            // Is it a ellipse , intcurv or straight curve?
            string s = GetField(_SubStringsList[recordIndex], _AttributesPos[0]);
            // q starts at 0, so a type field that matches none of the three tokens still goes to
            // AddEllipse.
            int q = 0;
            if (s.IndexOf(acisCurveItems[0]) != -1)
            {
                q = 0;
            }
            else if (s.IndexOf(acisCurveItems[1]) != -1)
            {
                q = 1;
            }
            else if (s.IndexOf(acisCurveItems[2]) != -1)
            {
                q = 2;
            }
            switch (q)
            {
                case 0:
                    {
                        // A failure in one curve is ignored, so the other edges still load. Each
                        // builder adds its entity only as its last step, so a failed curve is
                        // never added.
                        try
                        {
                            AddEllipse(recordIndex, Convertor);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }
                case 1:
                    {
                        try
                        {
                            AddSpline(recordIndex, Convertor);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }
                case 2:
                    {
                        try
                        {
                            AddLine(Convertor);
                        }
                        catch (Exception)
                        {
                        }
                        break;
                    }
            }
        }

        //-----------------------------------------------------------------------------
        private void LoadEdge(int recordIndex, CADConverter Convertor)
        {
            // The visited list is created once and reused for every edge.
            if (_Edges == null)
            {
                _Edges = new List<int>(64);
            }
            int i;
            // layoutShift is 1 for the wider attribute layout (_AttributesPos[1] == 4). It shifts
            // the second vertex field by 1 and the curve field by 2.
            int layoutShift = Convert.ToInt32(!(_AttributesPos[1] == 2));
            i = GetReference(recordIndex, _AttributesPos[1]);
            _edgeEnds[0] = GetCoordinates(i, _Edges);
            // Cleared so that the loop check for the second endpoint does not see records visited
            // for the first.
            _Edges.Clear();
            i = GetReference(recordIndex, _AttributesPos[2] + layoutShift);
            _edgeEnds[1] = GetCoordinates(i, _Edges);
            _Edges.Clear();
            i = GetReference(recordIndex, _AttributesPos[4] + (layoutShift << 1));
            // The curve is loaded only after both endpoints are known, because AddLine and
            // AddEllipse use _edgeEnds.
            if ((i > 0) && isParsing)
            {
                LoadCurveData(i, Convertor);
            }
        }

        //-----------------------------------------------------------------------------
        private int LoadCoedge(int recordIndex, CADConverter Convertor)
        {
            // Loads the edge named at field _AttributesPos[4] and returns the next coedge, named
            // at field _AttributesPos[1].
            int i = GetReference(recordIndex, _AttributesPos[4]);
            // The word "reversed" anywhere in the coedge record flips the edge direction for the
            // curves it creates.
            bFlipped = !((_SubStringsList[recordIndex].IndexOf(ReversedToken)) == -1);
            LoadEdge(i, Convertor);
            return GetReference(recordIndex, _AttributesPos[1]);
        }
        //-----------------------------------------------------------------------------
        private int LoadLoop(int recordIndex, CADConverter Convertor)
        {
            int coedge;
            // returns next index

            int firstCoedge = GetReference(recordIndex, _AttributesPos[2]);
            coedge = firstCoedge;
            int n = 0;
            do
            {
                // The counter limits the walk to the number of records, and a stop in
                // GetCoordinates ends it early.
                if (!isParsing || n++ > _SubStringsList.Count)
                {
                    break;
                }
                coedge = LoadCoedge(coedge, Convertor);
            }
            while (coedge != firstCoedge);
            // Returns the next loop in the list.
            return GetReference(recordIndex, _AttributesPos[1]);
        }

        //-----------------------------------------------------------------------------
        private int LoadFace(int recordIndex, CADConverter Convertor)
        {
            // Follows the reference at _AttributesPos[2] through records whose type is "face". The
            // first record of another type is the face's first loop, and the loops are walked from
            // there through their next references.
            int index = GetReference(recordIndex, _AttributesPos[2]);
            int depth = 0;
            while (index > 0 && depth < _SubStringsList.Count)
            {
                string s = GetField(_SubStringsList[index], _AttributesPos[0]);
                if (s.IndexOf(FaceToken) == -1)
                {
                    int n = 0;
                    while (index > 0 && isParsing && n++ <= _SubStringsList.Count)
                    {
                        index = LoadLoop(index, Convertor);
                    }
                    break;
                }
                index = GetReference(index, _AttributesPos[2]);
                depth++;
            }
            // Returns the next face.
            return GetReference(recordIndex, _AttributesPos[1]);
        }

        //-----------------------------------------------------------------------------
        private int LoadShell(int recordIndex, CADConverter Convertor)
        {
            int face;
            int n = 0;
            // The face list starts at field _AttributesPos[3]. Each LoadFace returns the next
            // face, and the count guard stops a reference loop.
            for (face = GetReference(recordIndex, _AttributesPos[3]); face > 0 && isParsing && n <= _SubStringsList.Count; face = LoadFace(face, Convertor), n++) { }
            return GetReference(recordIndex, _AttributesPos[1]);
        }
        //-----------------------------------------------------------------------------
        private int LoadLump(int recordIndex, CADConverter Convertor)
        {
            int n = 0;
            // The shell list starts at field _AttributesPos[2]. Each LoadShell returns the next
            // shell until a reference of 0 or less.
            for (int i = GetReference(recordIndex, _AttributesPos[2]); i > 0 && n <= _SubStringsList.Count; i = LoadShell(i, Convertor), n++) { }
            return GetReference(recordIndex, _AttributesPos[1]);
        }

        //-----------------------------------------------------------------------------
        private List<string> SplitLines(StringBuilder text)
        {
            // Splits on '\n' only, so each record keeps the CR that DeXorise appended at its end.
            char[] separators = { '\n' };
            return new List<string>(text.ToString().Split(separators));
        }


        //-----------------------------------------------------------------------------
        public override void Loaded(CADConverter AConverter)
        {
            fConverter = AConverter;
            fBounds = DRect.BadRect;
            // The layer comes from the entity, then the pen line, then layer "0".
            if (fLayer == null)
            {
                fLayer = penLine.Layer;
            }
            if (fLayer == null)
            {
                fLayer = AConverter.LayerByName("0");
            }
            _LexSize = rawData.Length;
            // Empty encoded text leaves the children as they are and only runs the base loading.
            if (_LexSize <= 0)
            {
                base.Loaded(AConverter);
                return;
            }
            // When markup is enabled, a separate loader with the ".sat" extension builds the
            // children, only if there are none yet. The parser below is not used on this path.
            if (CADConverter.IsMarkupEnabled())
            {
                if (fEntities.Count == 0)
                {
                    CADImage image = null;
                    bool loaded = CADConverter.LoadAcisFile(rawData, ".sat", ref image);
                    if (loaded && image != null)
                    {
                        AConverter.LoadAcisFile(image.CurrentLayout.Entities, this);
                    }
                }
                base.Loaded(AConverter);
                return;
            }
            fEntities.Clear();
            // The narrow layout is the default; it is widened below when the lump record has extra
            // fields.
            _AttributesPos[0] = 0;
            _AttributesPos[1] = 2;
            _AttributesPos[2] = 3;
            _AttributesPos[3] = 4;
            _AttributesPos[4] = 5;

            DeXorise();

            try
            {
                int i = 0;
                _SubStringsList = SplitLines(_decodedText);
                // If no record contains "transform", the matrices keep their default values.
                while (i < _SubStringsList.Count && _SubStringsList[i].IndexOf(TransformToken) == -1)
                {
                    i++;
                }
                if (i < _SubStringsList.Count)
                {
                    _Transform = GetTransform(i);
                    // The clone loses its translation; _Transform keeps it.
                    _TransformWithoutOffset = (CADMatrix)_Transform.Clone();
                    CADMatrix.MatOffset(_TransformWithoutOffset, DPoint.Empty);
                }

                i = 0;
                while (i < _SubStringsList.Count && _SubStringsList[i].IndexOf(LumpToken) == -1)
                {
                    i++;
                }
                if (i < _SubStringsList.Count)
                {
                    // A lump record with more or fewer than 6 counted fields switches to the wide
                    // layout. For example, 8 fields give positions 4..7.
                    int extraCount = GetAttributeCount(_SubStringsList[i]) - 6;
                    if (extraCount != 0)
                    {
                        _AttributesPos[1] = 4;
                        _AttributesPos[2] = 5;
                        _AttributesPos[3] = 6;
                        _AttributesPos[4] = 7;
                    }
                    int n = 0;
                    // Each LoadLump returns the next lump reference; the walk stops at a reference
                    // of 0 or less or at the count guard.
                    while (i > 0 && n++ <= _SubStringsList.Count)
                    {
                        i = LoadLump(i, AConverter);
                    }
                }
            }
            catch
            {
                // Any error not caught per curve discards every child built so far.
                fEntities.Clear();
            }
            finally
            {
                if (_Edges != null)
                {
                    _Edges = null;
                }
                // The records are only needed while parsing, so they are cleared once it ends,
                // whether it succeeded or not.
                _SubStringsList.Clear(); 
            }
            base.Loaded(AConverter);
        }
        //-----------------------------------------------------------------------------
        internal override void Iterate(CADConverter Convertor, CADEntityProc Start, CADEntityProc Finish)
        {
            // Nothing is visited once the converter asks to stop, and hidden entities are skipped
            // with all their children.
            if (Convertor.bTerminate)
            {
                return;
            }
            if (fVisibility)
            {
                if ((Start != null) && (Finish != null))
                {
                    // Finish runs in finally, so it is called even when a child's iteration
                    // throws. With only one callback, the children are iterated without wrapping
                    // this entity.
                    Start(this);
                    try
                    {
                        base.Iterate(Convertor, Start, Finish);
                    }
                    finally
                    {
                        Finish(this);
                    }
                }
                else
                {
                    base.Iterate(Convertor, Start, Finish);
                }
            }
        }

        //-----------------------------------------------------------------------------
        internal void LoadRawData(byte[] stream)
        {
            // Each call starts a new builder, so a builder shared through AssignEntity keeps its
            // old content.
            rawData = new StringBuilder();
            string savedSeparator = CADConst.ciNumberFormat.NumberDecimalSeparator;
            // The decimal separator is set to '.' while FormatDouble writes numbers, and the saved
            // separator is put back at the end.
            CADConst.ciNumberFormat.NumberDecimalSeparator = ".";
            bool afterIntcurve = false;
            for (int i = 0; i < stream.Length; i++)
            {
                // Bytes below 33 are tags. DecodeToken moves i to the last byte of the tag's
                // payload.
                if (stream[i] < 33)
                {
                    rawData.Append(DecodeToken(stream, ref i, ref afterIntcurve));
                }
                else if (stream[i] < 127)
                {
                    rawData.Append(DecodeChar(stream[i]));
                }
                else
                {
                    // Append(byte) writes the byte's decimal digits, for example "200", not a
                    // single character.
                    rawData.Append(stream[i]);
                }
            }
            CADConst.ciNumberFormat.NumberDecimalSeparator = savedSeparator;
        }

        //-----------------------------------------------------------------------------
        internal string DecodeToken(byte[] stream, ref int i, ref bool afterIntcurve)
        {
            StringBuilder output = new StringBuilder();
            byte tag = stream[i];
            double B, E, T;
            string S = string.Empty;
            int D;
            byte[] bytes;
            int t;
            switch (tag)
            {
                case 4:
                    {
                        // Four bytes read with BitConverter in system byte order give an integer
                        // field.
                        bytes = new byte[] { stream[(++i)], stream[++i], stream[++i],stream[++i] };
                        //*** Integers are preceded by DEL ASCII
                        output.Append(chrLineDelimiter.ToString() + BitConverter.ToInt32(bytes, 0).ToString());
                        break;
                    }
                // Tags 5, 8–11 and 18, and any tag not listed, write nothing and consume no
                // payload bytes.
                case 5:
                    break;
                case 6:
                    B = BitConverter.ToDouble(new byte[] {
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i] }, 0);
                    //!*** Floats are preceded by DEL ASCII
                    output.Append(chrLineDelimiter.ToString() + FormatDouble(B));
                    break;
                case 7:
                    D = stream[++i];
                    // Reads a length byte and then that many bytes as text. The output is
                    // delimiter, length, delimiter and text; D = 3 with "abc" gives
                    // "\x7F3\x7Fabc".
                    ReadString(stream, ref S, D, ++i);
                    // Leaves i on the last text byte, so the caller's i++ lands on the next tag.
                    i = i + (D - 1);
                    output.Append(chrLineDelimiter.ToString() + S.Length + chrLineDelimiter + S);

                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    break;
                case 11:
                    break;
                case 12:
                    //*** Pointer preceded DEL ASCII 
                    output.Append(chrLineDelimiter.ToString() + DollarToken + BitConverter.ToInt32(new byte[]
						{
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						}, 0).ToString());
                    break;

                case 13:
                    D = stream[++i];
                    ReadString(stream, ref S, D, ++i);
                    // Correct index
                    i = i + (D - 1);
                    // Tag 13 text is appended with no delimiter, so it joins the text before it,
                    // as in a record's type name.
                    output.Append(S);
                    break;
                case 14:
                    D = stream[++i];
                    ReadString(stream, ref S, D, ++i);
                    i = i + (D - 1);

                    // afterIntcurve records that the last subtype name was "intcurve". Tag 21 then
                    // writes "full" instead of "open" for value 0, and resets afterIntcurve.
                    afterIntcurve = S == "intcurve";
                    // The dash joins this name to the next one; for example, "ellipse" followed by
                    // tag 13 "curve" gives "ellipse-curve".
                    S = S + "-";
                    output.Append(S);
                    break;
                // Single ASCII Start list indicator
                case 15:
                    output.Append(chrLineDelimiter.ToString() + "{");
                    break;
                // Single ASCII End list indicator
                case 16:
                    output.Append(chrLineDelimiter.ToString() + "}");
                    break;
                // Single ASCII tag for $-1(NULL Pionter)
                case 17:
                    output.Append(chrLineDelimiter.ToString() + chrAttribDelimiter);
                    break;
                case 18:
                    break;
                case 19:
                case 20:
                    {
                        // Tags 19 and 20 carry three doubles, written as three separate fields.
                        T = BitConverter.ToDouble(new byte[]
						{
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i]
						}, 0);
                        E = BitConverter.ToDouble(new byte[]
						{
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i],
						stream[++i]
						}, 0);
                        bytes = new byte[8];
                        bytes[0] = stream[++i];
                        bytes[1] = stream[++i];
                        bytes[2] = stream[++i];
                        bytes[3] = stream[++i];
                        bytes[4] = stream[++i];
                        bytes[5] = stream[++i];
                        bytes[6] = stream[++i];
                        bytes[7] = stream[++i];
                        B = BitConverter.ToDouble(bytes, 0);
                        output.Append(chrLineDelimiter + FormatDouble(T) + chrLineDelimiter +
                            FormatDouble(E) + chrLineDelimiter + FormatDouble(B));
                        break;
                    }
                case 21:

                    D = stream[++i];
                    // Only values 0 and 2 produce text. Any other value writes nothing but still
                    // clears afterIntcurve.
                    switch (D)
                    {
                        case 0:
                            {
                                if (afterIntcurve)
                                {
                                    output.Append(chrLineDelimiter.ToString() + "full");
                                }
                                else
                                {
                                    output.Append(chrLineDelimiter.ToString() + OpenToken);
                                }
                                break;
                            }
                        case 2:
                            {
                                output.Append(chrLineDelimiter.ToString() + PeriodicToken);
                                break;
                            }
                    }
                    afterIntcurve = false;
                    break;
                case 32:
                    // Append(byte) writes "32", two digit characters, which are then mapped like
                    // any other output.
                    output.Append(stream[i]);
                    break;
            }
            //convert
            for (t = 0; t < output.Length; t++)
            {
                output[t] = DecodeChar((byte)output[t]);
            }
            return output.ToString();
        }
        //-----------------------------------------------------------------------------
        private string FormatDouble(double d)
        {
            // Uppercase 'E' becomes 'e', and leading zeros in the exponent are removed after its
            // sign; "1E-07" becomes "1e-7". The loop assumes a sign follows 'e', because copying
            // starts at k + 2.
            string str = string.Format(CADConst.ciNumberFormat, "{0}", d);
            str = str.Replace('E','e');
            // Look for the subString 'e'
            int k = str.IndexOf('e');
            if (k != -1)
            {
                int pos = k + 2;
                // Remove leading zeros of the exponent
                StringBuilder sb = new StringBuilder(str.Substring(0, pos));
                while (pos < str.Length)
                {
                    if (str[pos] != '0')
                    {
                        sb.Append(str[pos]);
                        pos++;
                        break;
                    }
                    pos++;
                }
                while (pos < str.Length)
                {
                    sb.Append(str[pos]);
                    pos++;
                }
                return sb.ToString();
            }
            return str;
        }
        //-----------------------------------------------------------------------------
        private char DecodeChar(byte b)
        {
            // Subtracts the byte from 0x9f. DeXorise XOR-s the result again when Loaded runs.
            return (char)(0x9f - b);
        }
        //-----------------------------------------------------------------------------
        private void ReadString(byte[] stream, ref string str, int length, int offs)
        {
            // Appends to the string the caller passes in, one character per byte, with each byte
            // cast directly to char.
            int k;
            for (k = 0; k < length; k++)
            {
                // Bytes past the end of the stream are read as spaces, so the string always has
                // length characters.
                if ((offs + k) < stream.Length)
                {
                    str = str + (char)stream[offs + k];
                }
                else
                {
                    str = str + " ";
                }
            }
        }
    }
    //-----------------------------------------------------------------------------
    [Serializable]
    public class CADRegion : CADACISEntity
    {
        //-----------------------------------------------------------------------------
        public override EntityType EntType
        {
            // Shares all of the loading with CADACISEntity; only the entity type it reports
            // differs.
            get { return EntityType.Region; }
        }
    }
    //-----------------------------------------------------------------------------
    [Serializable]
    public class CAD3DSolid : CADACISEntity
    {
        //-----------------------------------------------------------------------------
        public override EntityType EntType
        {
            // Reports a 3D solid; all loading is inherited.
            get { return EntityType._3DSolid; }
        }
    }
    //-----------------------------------------------------------------------------
    [Serializable]
    public class CADBody : CADACISEntity
    {
        //-----------------------------------------------------------------------------
        public override EntityType EntType
        {
            // Reports a body; all loading is inherited.
            get { return EntityType.Body; }
        }
    }
    //-----------------------------------------------------------------------------
    [Serializable]
    public class CADSurface : CADACISEntity
    {
        public override EntityType EntType
        {
            // Reports a surface; all loading is inherited.
            get { return EntityType.Surface; }
        }
    }
}
