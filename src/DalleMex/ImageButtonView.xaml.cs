/*
 * Shows a button, label and image as one control; its properties forward to those inner controls,
 * which InitializeComponent creates, and presses reach callers through OnPressed.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DalleMex {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageButtonView : ContentView {

		public delegate void ImageButtonViewDelegate(object sender, EventArgs e);
		public ImageButtonViewDelegate OnPressed { get; set; }

		/// <summary>
		/// Setting it gives all three controls the same state; the getter reads only the button.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return btnObj.IsEnabled;
			}
			set
			{
				btnObj.IsEnabled = value;
				lblObj.IsEnabled = value;
				imgObj.IsEnabled = value;
			}
		}

		public Color ButtonColor
		{
			get
			{
				return btnObj.BackgroundColor;
			}
			set
			{
				btnObj.BackgroundColor = value;
			}
		}

		public int CornerRadius
		{
			get
			{
				return btnObj.CornerRadius;
			}
			set
			{
				btnObj.CornerRadius = value;
			}
		}

		public ImageSource Image
		{
			get 
			{
				return imgObj.Source;
			}
			set
			{
				imgObj.Source = value;
			}
		}

		public Color TextColor
		{
			get 
			{
				return lblObj.TextColor;
			}
			set
			{
				lblObj.TextColor = value;
				// The image tint follows the text color.
				imgObj.TintColor = value;
			}
		}

		public string Text
		{
			get 
			{
				return lblObj.Text;
			}
			set
			{
				lblObj.Text = value;
			}
		}

		public string FontFamily
		{
			get
			{
				return lblObj.FontFamily;
			}
			set
			{
				lblObj.FontFamily = value;
			}
		}

		public double FontSize
		{
			get
			{
				return lblObj.FontSize;
			}
			set
			{
				lblObj.FontSize = value;
			}
		}

		public ImageButtonView() {

			// Creates btnObj, lblObj and imgObj, which every property uses.
			InitializeComponent();
		}

		void OnButtonPressed(object sender, EventArgs e)
		{
			// Sends this view, not the inner button, as sender; does nothing if no handler is set.
			OnPressed?.Invoke(this, e);
		}
	}
}
