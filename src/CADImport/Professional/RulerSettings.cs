using System;
using System.Drawing;

namespace CADImport.Professional {
    /// <summary>
    /// Настройки линейки
    /// </summary>
    public class RulerSettings {
        public delegate void ChangeSettings();
        public delegate void FinishedRuler(EventArgs e);
        public delegate bool FinishRuler();

        public Precision Precision { get; set; }

        /// <summary>
        /// Public delegate fields, not events, so assigning one replaces any handler set before.
        /// </summary>
        public ChangeSettings OnChangeSettings;
        public FinishRuler OnFinished;
        public RulerSettings() {
        }

        public RulerSettings(System.Drawing.Color controlBackGroundColor) {
            // Black and white backgrounds get the opposite color. Any other background color is
            // used for the line unchanged. Other properties keep their defaults, so Font is null
            // and PenWidth is zero.
            if (controlBackGroundColor == Color.Black) {
                Color = Color.White;
            } else {
                if (controlBackGroundColor == Color.White) {
                    Color = Color.Black;
                } else {
                    Color = controlBackGroundColor;
                }
            }
        }

        /// <summary>
        /// Цвет линии
        /// </summary>
        public System.Drawing.Color Color { get; set; }

        /// <summary>
        /// Видима ли линия линейки на графическом контроле
        /// </summary>
        public bool IsVisibleDrawingLine { get; set; }

        /// <summary>
        /// Ширина отображения линии при измерении
        /// </summary>
        public float PenWidth { get; set; }

        /// <summary>
        /// Отображать ли блок состояний
        /// </summary>
        public bool IsViewStateBox { get; set; }

        /// <summary>
        /// Отображать ли длину определяемого сегмента в процессе измерения
        /// </summary>
        public bool IsViewSegmentValue { get; set; }

        /// <summary>
        /// Шрифт длины сегмента
        /// </summary>
        public System.Drawing.Font Font { get; set; }
    }
}
