using System;
using System.Drawing;
using System.Windows.Forms;
using CADImport;
using System.Drawing.Imaging;
using CADImport.FaceModule;
using System.IO;
namespace CADImport.CADImportForms
{
	/// <summary>
	/// Summary description for SetRasterSizeForm.
	/// </summary>
	public class SetRasterSizeForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
        private GroupBox grType;
        private NumericUpDown dupHeight;
        private Label lbHeight;
        private Label lbWidth;
        private NumericUpDown dupWidth;
        private RadioButton rbMax;
        private RadioButton rbCustom;
        private RadioButton rbCurrent;
        private RadioButton rbOne;
        private RadioButton rb24Bt;
        private RadioButton rb32Bt;
        private RadioButton rb8Bt;
        private RadioButton rb16Bt;
        private RadioButton rb4Bt;
        private GroupBox groupBox1;
        private RadioButton rb1Bt;
        private Button btok;
        private Button btcancel;
        private CADImage m_Image = null;
        private DRect m_CurrentSize;
        private DRect rImageSize = new DRect(0, 0, 0, 0);
        /// <summary>
        /// Built once from CADConst.MaxRasterImageSize. defSize starts from the same constant but
        /// is reassigned on every Load.
        /// </summary>
        private static readonly Size emfdefSize = new Size(CADConst.MaxRasterImageSize, CADConst.MaxRasterImageSize);
        private static Size defSize;
        private DRect maxImageSize;
        private static readonly string emfExtension = ".EMF";// extensions for metafiles     
        private string saveFileName;
        private FaceModule.MultipleLanguage multipleLanguage ;
		public SetRasterSizeForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Created after InitializeComponent, because the language helper is keyed on this
            // form's type and the controls it translates already exist by then.
            multipleLanguage = new MultipleLanguage(this.GetType());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
            base.Dispose(disposing);
		}
        #region  Designer
        
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetRasterSizeForm));
            this.grType = new System.Windows.Forms.GroupBox();
            this.dupHeight = new System.Windows.Forms.NumericUpDown();
            this.lbHeight = new System.Windows.Forms.Label();
            this.lbWidth = new System.Windows.Forms.Label();
            this.dupWidth = new System.Windows.Forms.NumericUpDown();
            this.rbMax = new System.Windows.Forms.RadioButton();
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.rbCurrent = new System.Windows.Forms.RadioButton();
            this.rbOne = new System.Windows.Forms.RadioButton();
            this.rb24Bt = new System.Windows.Forms.RadioButton();
            this.rb32Bt = new System.Windows.Forms.RadioButton();
            this.rb8Bt = new System.Windows.Forms.RadioButton();
            this.rb16Bt = new System.Windows.Forms.RadioButton();
            this.rb4Bt = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rb1Bt = new System.Windows.Forms.RadioButton();
            this.btok = new System.Windows.Forms.Button();
            this.btcancel = new System.Windows.Forms.Button();
            this.grType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dupHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dupWidth)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grType
            // 
            this.grType.Controls.Add(this.dupHeight);
            this.grType.Controls.Add(this.lbHeight);
            this.grType.Controls.Add(this.lbWidth);
            this.grType.Controls.Add(this.dupWidth);
            this.grType.Controls.Add(this.rbMax);
            this.grType.Controls.Add(this.rbCustom);
            this.grType.Controls.Add(this.rbCurrent);
            this.grType.Controls.Add(this.rbOne);
            this.grType.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.grType, "grType");
            this.grType.Name = "grType";
            this.grType.TabStop = false;
            // 
            // dupHeight
            // 
            resources.ApplyResources(this.dupHeight, "dupHeight");
            this.dupHeight.Maximum = new decimal(new int[] {
            40000,
            0,
            0,
            0});
            this.dupHeight.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.dupHeight.Name = "dupHeight";
            this.dupHeight.Tag = "-1";
            this.dupHeight.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.dupHeight.ValueChanged += new System.EventHandler(this.OnHeightNumUpDownValueChange);
            // 
            // lbHeight
            // 
            this.lbHeight.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lbHeight, "lbHeight");
            this.lbHeight.Name = "lbHeight";
            // 
            // lbWidth
            // 
            this.lbWidth.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lbWidth, "lbWidth");
            this.lbWidth.Name = "lbWidth";
            // 
            // dupWidth
            // 
            resources.ApplyResources(this.dupWidth, "dupWidth");
            this.dupWidth.Maximum = new decimal(new int[] {
            50000,
            0,
            0,
            0});
            this.dupWidth.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.dupWidth.Name = "dupWidth";
            this.dupWidth.Tag = "-1";
            this.dupWidth.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.dupWidth.ValueChanged += new System.EventHandler(this.OnNumUpDownValueChange);
            // 
            // rbMax
            // 
            resources.ApplyResources(this.rbMax, "rbMax");
            this.rbMax.Name = "rbMax";
            this.rbMax.CheckedChanged += new System.EventHandler(this.OnRImageSizeChange);
            // 
            // rbCustom
            // 
            resources.ApplyResources(this.rbCustom, "rbCustom");
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.CheckedChanged += new System.EventHandler(this.OnRImageSizeChange);
            // 
            // rbCurrent
            // 
            this.rbCurrent.Checked = true;
            resources.ApplyResources(this.rbCurrent, "rbCurrent");
            this.rbCurrent.Name = "rbCurrent";
            this.rbCurrent.TabStop = true;
            this.rbCurrent.CheckedChanged += new System.EventHandler(this.OnRImageSizeChange);
            // 
            // rbOne
            // 
            resources.ApplyResources(this.rbOne, "rbOne");
            this.rbOne.Name = "rbOne";
            this.rbOne.CheckedChanged += new System.EventHandler(this.OnRImageSizeChange);
            // 
            // rb24Bt
            // 
            this.rb24Bt.Checked = true;
            resources.ApplyResources(this.rb24Bt, "rb24Bt");
            this.rb24Bt.Name = "rb24Bt";
            this.rb24Bt.TabStop = true;
            // 
            // rb32Bt
            // 
            resources.ApplyResources(this.rb32Bt, "rb32Bt");
            this.rb32Bt.Name = "rb32Bt";
            // 
            // rb8Bt
            // 
            resources.ApplyResources(this.rb8Bt, "rb8Bt");
            this.rb8Bt.Name = "rb8Bt";
            // 
            // rb16Bt
            // 
            resources.ApplyResources(this.rb16Bt, "rb16Bt");
            this.rb16Bt.Name = "rb16Bt";
            // 
            // rb4Bt
            // 
            resources.ApplyResources(this.rb4Bt, "rb4Bt");
            this.rb4Bt.Name = "rb4Bt";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rb4Bt);
            this.groupBox1.Controls.Add(this.rb16Bt);
            this.groupBox1.Controls.Add(this.rb32Bt);
            this.groupBox1.Controls.Add(this.rb24Bt);
            this.groupBox1.Controls.Add(this.rb8Bt);
            this.groupBox1.Controls.Add(this.rb1Bt);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rb1Bt
            // 
            resources.ApplyResources(this.rb1Bt, "rb1Bt");
            this.rb1Bt.Name = "rb1Bt";
            // 
            // btok
            // 
            this.btok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btok, "btok");
            this.btok.Name = "btok";
            this.btok.Click += new System.EventHandler(this.btok_Click);
            // 
            // btcancel
            // 
            this.btcancel.DialogResult = System.Windows.Forms.DialogResult.Abort;
            resources.ApplyResources(this.btcancel, "btcancel");
            this.btcancel.Name = "btcancel";
            this.btcancel.UseVisualStyleBackColor = true;
            // 
            // SetRasterSizeForm
            // 
            this.AcceptButton = this.btok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btcancel;
            this.Controls.Add(this.btcancel);
            this.Controls.Add(this.grType);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetRasterSizeForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SetRasterSizeForm_Load);
            this.grType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dupHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dupWidth)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// <para language="rus">
        /// Полный путь для подключаемого языка (*.lng).
        /// </para>
        /// <para language="eng">
        /// Path for *.lng-files.
        /// </para>
        /// </summary>
        public string MultipleLanguagesPath
        {
            get{return multipleLanguage.Path;}
            set{multipleLanguage.Path = value;}
        }

        /// <summary>
        /// <para language="rus">
        /// Имя файла языка (*.lng).
        /// </para>
        /// <para language="eng">
        /// Name *.lng-file.
        /// </para>
        /// </summary>
        public string LngFileName
        {
            get{return multipleLanguage.Language;}
            // Setting the name loads the language file, while reading returns the language
            // currently loaded.
            set{multipleLanguage.LoadLNG(value);}
        }

        /// <summary>
        /// <para language="rus">
        /// Задаёт/выдаёт полное имя файла в котором в слдеующем порядке храняться выбранные параметры:
        /// ширина, высота, Тип палитры.
        /// </para>
        /// <para language="eng">
        /// Full path to file in which following options are stored as format:
        /// width, height, color pallete.
        /// </para>
        /// </summary>
        public string SaveFileName
        {
            get{return saveFileName;}
            set{saveFileName = value;}
        }

        /// <summary>
        /// <para language="rus">
        /// Максимально возможоный размер изображения выбранного для сохранения.
        /// </para>
        /// <para language="eng">
        /// Max possible size for image saving.
        /// </para>
        /// </summary>
        private Size MaxSizeConst
        {
            get
            {
                // Metafile output is checked against its own limit; every other file uses defSize.
                if(IsEmfFile)
                    return emfdefSize;
                else
                    return defSize;

            }
        }

        /// <summary>
        /// <para language="rus">
        /// Выбран файл Эмета или нет.
        /// </para>
        /// <para language="eng">
        /// Whether the file chosen for saving is a metafile (*.emf).
        /// </para>
        /// </summary>
        private bool IsEmfFile 
        {
            get
            {
                // The name is upper-cased before taking the extension, so ".emf" and ".EMF" both
                // match. A null name counts as not a metafile.
                if (saveFileName != null &&
                    Path.GetExtension(saveFileName.ToUpper()) == emfExtension)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// <para language="rus">
        /// Изображение в памяти.
        /// </para>
        /// <para language="eng">
        /// Image in memory.
        /// </para>
        /// </summary>
        public CADImage Image 
        {
            get{return m_Image ;}
            set{m_Image = value;}
        }

        /// <summary>
        /// <para language="rus">
        /// Текущий размер изображения в пикселах.
        /// </para>
        /// <para language="en">
        /// Current image size.
        /// </para>
        /// </summary>
        public DRect CurrentSize 
        {
            get{return m_CurrentSize ;}
            set{m_CurrentSize = value;}
        }

        /// <summary>
        /// <para language="rus">
        /// Выбранный пользователем размер (ширина, высота изображения) .
        /// </para>
        /// <para language="en">
        /// User defined size (width & hieght).
        /// </para>
        /// </summary>
        public DRect SizeImage
        {
            get 
            {
                // Checks run in the order One, Current, Max, Custom. If none is checked, the
                // current view size is returned.
                if(rbOne.Checked == true) 
                    return rImageSize;

                if(rbCurrent.Checked == true)
                    return m_CurrentSize;

                if(rbMax.Checked == true) 
                    return maxImageSize;
						
                // Custom is read directly from the boxes each time the property is read, so later
                // edits are reflected.
                if(rbCustom.Checked == true) 
                    return new DRect(0,0,(double)dupWidth.Value, (double)dupHeight.Value);
						
                return CurrentSize;
            }
        }
        /// <summary>
        /// <para language="rus">
        /// Выбранный пользователем формат цветов растра.
        /// </para>
        /// <para language="en">
        /// Pixel format for a raster obtained.
        /// </para>
        /// </summary>
        public PixelFormat ImagePixelFormat  
        {
            get 
            {
                if(rb1Bt.Checked == true)
                    return PixelFormat.Format1bppIndexed;
                if(rb4Bt.Checked == true)
                    return PixelFormat.Format4bppIndexed;
                if(rb8Bt.Checked == true)
                    return PixelFormat.Format8bppIndexed;
                if(rb16Bt.Checked == true)
                    return PixelFormat.Format16bppRgb555;
                if(rb24Bt.Checked == true)
                    return PixelFormat.Format24bppRgb;
                if(rb32Bt.Checked == true)
                    return PixelFormat.Format32bppRgb;
                // Falls back to 24 bpp, which is also the designer's default choice.
                return PixelFormat.Format24bppRgb;
            }
        }

        private void btok_Click(object sender, EventArgs e)
        {
            try
            {
                // Height is recomputed from the width and Koef before the form closes. Any
                // exception from the conversion or the range check is caught here.
                dupHeight.Value = (decimal)((double)dupWidth.Value / Koef);
                DialogResult = DialogResult.OK;
            }
            catch(Exception)
            {
                DialogResult = DialogResult.Cancel; 
            }
            Close();
        }

        /// <summary>
        /// <para language="rus">
        /// Назначаем значения размера текущего элемента.
        /// </para>
        /// <para language="en">
        /// CurrentSize layout.
        /// </para>
        /// </summary>
        private void SelectCurrentSizeRadioLayout()
        {
            // A current size over the limit falls back to the largest aspect-correct size instead
            // of being clamped side by side.
            if(m_CurrentSize.Width > MaxSizeConst.Width || m_CurrentSize.Height > MaxSizeConst.Height)
                SelectMaxLayout();
            else
                SetValueToNumericUpDowns((decimal)m_CurrentSize.Width, (decimal)m_CurrentSize.Height);
        }
        /// <summary>
        /// <para language="rus">
        /// Задаёт значения размеров при условии выбора опции "One pixel on coordinate unit.."
        /// </para>
        /// <para language="en">
        /// One pixel on coordinate unit size layout.
        /// </para>
        /// </summary>
        private void SelectOneSizeRadioLayout()
        {
            // One pixel per drawing unit: each absolute extent is divided by its axis' MMToPixel
            // factor.
            rImageSize.Width = m_Image.AbsWidth/m_Image.MMToPixelX;
            rImageSize.Height = m_Image.AbsHeight/m_Image.MMToPixelY;
            SetValueToNumericUpDowns((decimal)rImageSize.Width, (decimal)rImageSize.Height);
        }
        /// <summary>
        /// <para language="rus">
        /// Делает доступными элементы управления для определения размеров вывода устр-ва.
        /// </para>
        /// <para language="en">
        /// Enables/disables elements for prefered size layout for output image.
        /// </para>
        /// <param name="show">true - to enable controls</param>
        /// </summary>
        private void ShowPreferedSizeControls(bool show)
        {	
            dupWidth.Enabled = show;
            dupHeight.Enabled = show;
        }
        /// <summary>
        /// <para language="rus">
        /// Задаёт возможные максимальные размеры для изображения выводимого на устр-во в зависимости от флага IsEmfFile:
        /// это ограничение для Ямета.
        /// </para>
        /// <para language="en">
        /// Max possible image metafile size layout depending on the flag IsEmfFile.
        /// </para>
        /// </summary>
        private void SelectMaxLEmfBmpLayout()
        {
            if(IsEmfFile)
            {
                dupWidth.Maximum = emfdefSize.Width;
                dupHeight.Maximum = emfdefSize.Height;
            }
            else
            {
                dupWidth.Maximum = defSize.Width;
                dupHeight.Maximum = defSize.Height;
            }
        }
        /// <summary>
        /// <para language="rus">
        /// Задание элементов управления с размерами.
        /// </para>
        /// <para language="en">
        /// Layout final size for output image.
        /// </para>
        /// <param name="widthVal">width</param>
        /// <param name="heightVal">height</param>
        /// </summary>
        private void SetValueToNumericUpDowns(decimal widthVal, decimal heightVal)
        {
            // Clamps into the control's range. A value within one unit of a bound snaps to that
            // bound, so Value never throws ArgumentOutOfRangeException.
            if((widthVal > dupWidth.Maximum - 1))
                dupWidth.Value = dupWidth.Maximum;
            else if((widthVal < dupWidth.Minimum + 1))
                dupWidth.Value = dupWidth.Minimum;
            else
                dupWidth.Value = widthVal;
			
            // Same clamp for the height, applied on its own, so one side may hit a bound while the
            // other keeps its ratio value.
            if((heightVal > dupHeight.Maximum - 1))
                dupHeight.Value = dupHeight.Maximum;
            else if((heightVal < dupHeight.Minimum + 1))
                dupHeight.Value = dupHeight.Minimum;
            else
                dupHeight.Value = heightVal;
        }

        private double Koef   // width/height
        {
            get
            {
                return m_Image.AbsWidth/m_Image.AbsHeight;
            }
        }
        /// <summary>
        /// <para language="rus">
        /// Задание максимально возможное значение isize для запрощенного размера в пикселах.
        /// </para>
        /// <para language="en">
        /// Layout maximum possible isize value for requered size in pixel.
        /// </para>
        /// </summary>
        private void SelectMaxLayout()
        {
            double tkoef = m_Image.AbsWidth/m_Image.AbsHeight;
            maxImageSize = new DRect(0,0,MaxSizeConst.Width,MaxSizeConst.Height);
			
            // Fits the drawing's aspect into the square limit by shrinking the shorter side. With
            // a limit of 10000 and a drawing 300 wide and 600 high, tkoef is 0.5, giving 5000 x
            // 10000. With tkoef 2 the result is 10000 x 5000. With tkoef exactly 1 both sides stay
            // at the limit.
            if(tkoef < 1)
                maxImageSize.Width = MaxSizeConst.Width*tkoef;
            else if(tkoef > 1) 
                maxImageSize.Height = MaxSizeConst.Width/tkoef;

            // Rounds up so the control's Maximum is never below the fractional size that was just
            // computed.
            dupWidth.Maximum = (decimal)Math.Ceiling(maxImageSize.Width);
            dupHeight.Maximum = (decimal)Math.Ceiling(maxImageSize.Height);
            // Setting the values fires the ValueChanged handlers, which re-derive each side from
            // the other through Koef.
            SetValueToNumericUpDowns(dupWidth.Maximum, dupHeight.Maximum);
        }
        /// <summary>
        /// <para language="rus">
        /// Обработка событий установки различных размеров rbMax, rbCustom, rbCurrent, rbOne
        /// на установку и сброс параметров размеров.
        /// </para>
        /// <para language="en">
        /// Handling of events of size's layout: rbMax, rbCustom, rbCurrent, rbOne.
        /// </para>
        /// <param name="sender">sender = rbMax, rbCustom, rbCurrent or rbOne</param>
        /// <param name="e">data</param>
        /// </summary>
        private void OnRImageSizeChange(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
					
            // CheckedChanged fires for the button being cleared as well as the one being set, so
            // the cleared one returns here and the layout runs once per switch.
            if(!rb.Checked) 
                return;
            switch(rb.Name) 
            {
                case "rbOne":
                    SelectOneSizeRadioLayout();
                    break;
                case "rbMax":
                    SelectMaxLayout();
                    break;
                case "rbCurrent":
                    SelectCurrentSizeRadioLayout();
                    break;
                // Custom returns early so the width and height boxes stay enabled; every other
                // choice falls through and disables them.
                case "rbCustom":
                    ShowPreferedSizeControls(true);
                    return;
            }
            // Reached for rbOne, rbMax and rbCurrent, and also for any other sender name.
            ShowPreferedSizeControls(false);
        }

        /// <summary>
        /// <para language="rus">
        /// Установка значений при смене значения ширины в поле dupWidth.
        /// </para>
        /// <para language="en">
        /// Layout sizes with changing of the value in numericupdown dupWidth.
        /// </para>
        /// <param name="sender">sender = dupWidth</param>
        /// <param name="e">data.</param>
        /// </summary>
        private void OnNumUpDownValueChange(object sender, EventArgs e)
        {
            // жёсткий переход 
            decimal num =  dupWidth.Value/(decimal)Koef;		
            // Height follows width through Koef. With AbsWidth 400 and AbsHeight 200, Koef is 2,
            // so a width of 1000 gives a height of 500. Setting dupHeight fires its own handler,
            // which writes the width back through the same ratio.
            SetValueToNumericUpDowns(dupWidth.Value, num);
        }

        /// <summary>
        /// <para language="rus">
        /// Установка значений при смене значения высоты в поле dupHeight.
        /// </para>
        /// <para language="en">
        /// Layout sizes with changing of the value in numericupdown dupHeight.
        /// </para>
        /// <param name="sender">sender = dupHeight</param>
        /// <param name="e">data.</param>
        /// </summary>
        private void OnHeightNumUpDownValueChange(object sender, EventArgs e)
        {
            // Width follows height, the inverse of the width handler. With Koef 2, a height of 300
            // gives a width of 600.
            decimal num = dupHeight.Value*(decimal)Koef;
            SetValueToNumericUpDowns(num, dupHeight.Value);
        }

        private void SetRasterSizeForm_Load(object sender, EventArgs e)
        {
            // Restores the control texts before the title is set, so SetLanguage translates from a
            // known base.
            multipleLanguage.RestoreLanguage(this.Controls, null);
            Text = "Size";
            // MaxSizeConst reads defSize, so defSize must be set before any size check below.
            defSize = new Size(CADConst.MaxRasterImageSize, CADConst.MaxRasterImageSize); 
            Text = multipleLanguage.SetLanguage(Controls, null, Text );
            
            // Every size step below divides by or reads from m_Image, so without an image the form
            // closes before any of them run.
            if (m_Image == null)
            {
                Close();
                return;
            }
            // Narrows the box maxima to the metafile or raster limit before the default size is
            // chosen and clamped.
            SelectMaxLEmfBmpLayout();
            // Hides the one-pixel-per-unit choice when that size would exceed the output limit.
            if(m_Image.AbsWidth / m_Image.MMToPixelX > MaxSizeConst.Width ||
               m_Image.AbsHeight / m_Image.MMToPixelY > MaxSizeConst.Height)
                rbOne.Enabled = false;
            else
                rbOne.Enabled = true;
	
            // When the current view is larger than the limit, Current is disabled and Max is
            // checked. Checking Max fires OnRImageSizeChange, which builds the clamped size.
            if(m_CurrentSize.Width > MaxSizeConst.Width || m_CurrentSize.Height > MaxSizeConst.Height)
            {
                rbCurrent.Enabled = false;
                rbMax.Checked = true;
            }
            else 
            {
                rbCurrent.Enabled = true;
                // Checked may already be true from the designer, in which case no CheckedChanged
                // event fires, so the layout is applied explicitly on the next line.
                rbCurrent.Checked = true;
                OnRImageSizeChange(rbCurrent, EventArgs.Empty);
            }
        }
	}
}
