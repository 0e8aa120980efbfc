/*
 * Shows the device picture in the life-view panel, scaled to keep its aspect ratio and centered.
 * The constructor loads the image file, builds a stretch-mode PictureBox sized to the image, fits
 * it to the panel and subscribes to the panel's Resize event, so each later resize refits and
 * recenters the box. The width-to-height ratio computed once from the source image is the shared
 * state every fit relies on. The parameter and configuration hooks are overridden with empty
 * bodies.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DRASATOR.DTMLib;
using DRASATOR.DTMLib.Login;
using DRASATOR.DeviceControlsLib;
using DRASATOR.DeviceControlsLib.ApplicationView;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.HartLib;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Engine;
using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.PumpControlDeviceControlsLib;
using System.Drawing.Drawing2D;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit;

namespace DRASATOR.HartPositioner.OCX.HartDTM2GUI
{
	public class LifeView : AbstractDTMLifeView
	{
        // Attributes
        private System.Windows.Forms.PictureBox mPictureBox;
        private int mImageMaxWidth;
        private int mImageMaxHeight;
        /// <summary>
        /// Sizes from the previous re-render, used as the baseline for the scale ratios in
        /// imagePictureBox_Resize; both start at the source image size.
        /// </summary>
        private Size mOldImageSize;
        private Image mImage;
        private Size mOldPictureBoxSize;
        /// <summary>
        /// Width divided by height of the source image, set once in CreatePictureBoxWithImage and
        /// compared with the panel's ratio on every fit.
        /// </summary>
        private float mPictureRatio;
        private Size mOldPanelSize = new Size(0, 0);
        /// <summary>
        /// Path handed to Image.FromFile; it must be assigned before AddImageToLifeView runs.
        /// </summary>
        private string mImageSourceFileName = "";
        
        // Constructor
		public LifeView(int dtm2FunctionId, string imageSource) : base(dtm2FunctionId)
		{
            InitializeComponent();
            // The path has to be stored before AddImageToLifeView, because
            // CreatePictureBoxWithImage loads the image from it.
            mImageSourceFileName = imageSource;
            AddImageToLifeView();
		}

        /// <summary>
        /// Layout is suspended while the box is created, fitted and added. LifeViewPanel is cleared
        /// first, so a repeated call replaces the picture instead of stacking a second one. The box
        /// is sized against panelAbstractDTMLifeView but placed in LifeViewPanel.
        /// </summary>
        private void AddImageToLifeView() 
        {
            SuspendLayout();

            mOldPanelSize = panelAbstractDTMLifeView.Size;

            mPictureBox = CreatePictureBoxWithImage();
            ResizePictureBoxSizeToFitIntoParent(mPictureBox, panelAbstractDTMLifeView);
            panelAbstractDTMLifeView.Resize += new EventHandler(panelAbstractDTMLifeView_Resize);

            LifeViewPanel.Controls.Clear();
            LifeViewPanel.Controls.Add(mPictureBox);

            ResumeLayout(false);
            PerformLayout();
        }

        private void ResizePictureBoxSizeToFitIntoParent(System.Windows.Forms.PictureBox pictureBox, System.Windows.Forms.Control panelAbstractDtmLifeView)
        {
            // A zero-sized box cannot be scaled, so the picture is rebuilt from the file. The
            // Resize handler is removed first because the rebuild subscribes it again, and
            // delegate equality lets the new EventHandler match the existing one.
            if( pictureBox.Width == 0 || pictureBox.Height == 0 )
            {
                panelAbstractDTMLifeView.Resize -= new EventHandler(panelAbstractDTMLifeView_Resize);
                AddImageToLifeView();
                return;
            }

            int newPictureBoxWidth = pictureBox.Width;
            int newPictureBoxHeight = pictureBox.Height;

            // Float division does not throw. A zero-height panel gives an infinite ratio, so the
            // first branch sizes the box to 0x0. A 0x0 panel gives NaN, none of the three branches
            // match, and the box keeps its current size.
            float panelRatio = (float)panelAbstractDtmLifeView.Width / (float)panelAbstractDtmLifeView.Height;

            // The panel is wider than the picture, so height limits the fit. For a 400x200 image
            // (ratio 2) in a 600x200 panel (ratio 3), the box becomes 200 high and 400 wide.
            if (panelRatio > mPictureRatio)
            {
                newPictureBoxHeight = panelAbstractDtmLifeView.Height;
                newPictureBoxWidth = Convert.ToInt32(newPictureBoxHeight * mPictureRatio);
            }

            // The panel is narrower than the picture, so width limits the fit. For the same
            // 400x200 image in a 300x300 panel, the box becomes 300 wide and 150 high.
            if (panelRatio < mPictureRatio)
            {
                newPictureBoxWidth = panelAbstractDtmLifeView.Width;
                newPictureBoxHeight = Convert.ToInt32(newPictureBoxWidth / mPictureRatio);
            }

            // This needs exact float equality; in that case the box fills the panel.
            if (panelRatio == mPictureRatio)
            {
                newPictureBoxWidth = panelAbstractDtmLifeView.Width;
                newPictureBoxHeight = panelAbstractDtmLifeView.Height;
            }

            mOldPanelSize = panelAbstractDtmLifeView.Size;

            pictureBox.Size = new Size(newPictureBoxWidth, newPictureBoxHeight);
            CenterPictureBox(pictureBox, panelAbstractDtmLifeView, newPictureBoxWidth, newPictureBoxHeight);
        }

        /// <summary>
        /// The box is centered with integer halves, so an odd leftover pixel goes to the right or
        /// bottom. For the 300x150 box in a 300x300 panel this gives (0, 75), and for 400x200 in
        /// 600x200 it gives (100, 0).
        /// </summary>
        private void CenterPictureBox(System.Windows.Forms.PictureBox pictureBox, System.Windows.Forms.Control panelAbstractDtmLifeView, int newPictureBoxWidth, int newPictureBoxHeight)
        {
            int x = (panelAbstractDtmLifeView.Width - newPictureBoxWidth) / 2;
            int y = (panelAbstractDtmLifeView.Height - newPictureBoxHeight) / 2;

            pictureBox.Location = new Point(x, y);
        }

        /// <summary>
        /// Re-renders the master image into a new high-quality bitmap whose size is derived from
        /// the cached sizes and the ratio of new to old box dimensions. It then stores the new box
        /// and image sizes as the baseline for the next call.
        /// </summary>
        private void imagePictureBox_Resize(object sender, EventArgs e)
        {
            Control resizedControl = sender as Control;
            if (resizedControl != null)
            {
                int width = resizedControl.Width;
                int height = resizedControl.Height;
                int imageWidth = mOldImageSize.Width;
                int imageHeight = mOldImageSize.Height;

                float imageRatio;
                // The != checks guard the ratio divisions, so a dimension that did not change is
                // never divided by.
                if (width != mOldPictureBoxSize.Width)
                {
                    imageRatio = (float)width / (float)mOldPictureBoxSize.Width;
                    imageHeight = Convert.ToInt32(mOldImageSize.Height * imageRatio);
                    
                }
                if (height != mOldPictureBoxSize.Height)
                {
                    imageRatio = (float)height / (float)mOldPictureBoxSize.Height;
                    imageWidth = Convert.ToInt32(mOldImageSize.Width * imageRatio);
                }

                Image img = new Bitmap(imageWidth, imageHeight);
                Graphics thumbGraph = Graphics.FromImage(img);

                thumbGraph.CompositingQuality = CompositingQuality.HighQuality;
                thumbGraph.SmoothingMode = SmoothingMode.HighQuality;
                thumbGraph.InterpolationMode = InterpolationMode.HighQualityBicubic;

                Rectangle rectDestination = new Rectangle(0, 0, imageWidth, imageHeight);

                thumbGraph.DrawImage(mImage, rectDestination);
                mPictureBox.Image = img;
                thumbGraph.Dispose();

                mOldPictureBoxSize = resizedControl.Size;
                mOldImageSize = mPictureBox.Image.Size;
            }
        }

        /// <summary>
        /// Subscribed in AddImageToLifeView; it refits the box to the sender's current size.
        /// </summary>
        private void panelAbstractDTMLifeView_Resize(object sender, EventArgs e)
        {
            Control resizedControl = sender as Control;
            if (resizedControl != null)
            {
                ResizePictureBoxSizeToFitIntoParent(mPictureBox, resizedControl);
            }
        }

        private PictureBox CreatePictureBoxWithImage()
        {
            PictureBox pictureBox = new System.Windows.Forms.PictureBox();
            pictureBox.Anchor = AnchorStyles.None;
            pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox.BorderStyle = BorderStyle.None;

            // Image.FromFile throws if the file is missing or is not a supported image. mImage is
            // kept as the master copy for re-rendering.
            mImage = System.Drawing.Image.FromFile(mImageSourceFileName);
            mImageMaxWidth = mImage.Width;
            mImageMaxHeight = mImage.Height;
            mOldImageSize = mImage.Size;
            mOldPictureBoxSize = mImage.Size;

            pictureBox.Size = new Size(mImageMaxWidth, mImageMaxHeight);
            mPictureRatio = (float)pictureBox.Width / (float)pictureBox.Height;

            // The box displays a clone, so replacing or drawing over its image leaves mImage
            // untouched.
            pictureBox.Image = (System.Drawing.Image)mImage.Clone();

            return pictureBox;
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LifeView
			// 
			this.Name = "LifeView";
			this.Size = new System.Drawing.Size(466, 294);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #region NotImplemented
        /// <summary>
        /// These overrides and helpers have empty bodies, so parameter, system and configuration
        /// changes do not alter this view.
        /// </summary>
        protected override void OnConfigParameterChangedGUIThread(ParameterChangedEventArgs e)
        {}

        protected void OnRedrawSystemParameterGUIThread(PumpStatus pumpStatus)
        {}

        protected override void FillConfigParameterList()
        {}

        protected override void OnConfigParameterChanged(ParameterChangedEventArgs e)
        {}

        protected void TestOnlineParameterChanged(ParameterChangedEventArgs e)
        {}

        protected void RedrawSystemParameter()
        {}
        public override void RedrawSystemConfiguration()
        { }
        #endregion
    }
}
