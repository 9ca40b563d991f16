/*
 * Extension object handed to the stylesheet: GetRtfImage asks the supplied delegate for an image
 * by name and returns it as RTF picture text. Any failure, including a null image reported as
 * ImageNotFoundException, is wrapped in an ImageSourceDelegateException that carries the image
 * name. Html2Rtf recognises that wrapper and reports it as an ArgumentException for the image
 * delegate.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf
{
	class RtfImageSource
	{
		private readonly Converter<string,Image> m_ImageSource;

		public RtfImageSource(Converter<string,Image> imageSource)
		{
			m_ImageSource = imageSource;
		}

		/// <summary>
		/// The stylesheet calls public methods of an XSLT extension object by name, so this name
		/// and signature are what those calls bind to.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public string GetRtfImage(string imageName)
		{
			try
			{
				Image image = m_ImageSource(imageName);
				if (image == null)
				{
					throw new ImageNotFoundException(String.Format("Could not find image  '{0}'",
						imageName), imageName);
				}
				return ImageToRtfConvertor.GetRtfForImage(image);
			}
			catch (Exception e)
			{
				throw new ImageSourceDelegateException(
					String.Format("Image source threw Exception {0}", e.Message), imageName, e);
			}
		}

        internal class ImageSourceDelegateException : Exception
        {
            private readonly string m_ImageName;

            public ImageSourceDelegateException(string s, string imageName, Exception e) : base(s, e)
            {
                m_ImageName = imageName;
            }

            public ImageSourceDelegateException(string s, string imageName) : base(s)
            {
                m_ImageName = imageName;
            }

            public string ImageName
            {
                get { return m_ImageName; }
            }
        }

        internal class ImageNotFoundException : ImageSourceDelegateException
        {
            public ImageNotFoundException(string s, string imageName) : base(s, imageName)
            {
            }
        }
    }
}
