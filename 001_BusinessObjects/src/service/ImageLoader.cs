/*
 * Returns a named image from the project resources as PNG bytes, whatever format it is stored in.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BusinessObjects.service
{
    /// <summary>
    /// Busca a imagem a partir dos resources
    /// do BusinessObjects.Properties
    /// </summary>
	public class ImageLoader
	{
        public byte[] Load(string imageName)
        {
            int indice;

            // Everything from the first dot on is dropped, so "logo.png" and "logo.v2.png" both
            // look up "logo".
            if (imageName.Contains(".")) 
            {
                indice = imageName.IndexOf(".");
                imageName = imageName.Remove(indice);
            }

            var image = (Image) BusinessObjects.Properties.Resources.ResourceManager.GetObject(imageName);
            var streamImagem = new MemoryStream();
            image.Save(streamImagem, ImageFormat.Png);

            return streamImagem.ToArray();
        }
	}
}
