namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
  using System;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Drawing.Imaging;
  using System.IO;
  using System.Linq;
  using System.Runtime.InteropServices;
  using DomainFramework.Common;

  /// <summary>
  /// Класс для работы с изображениями
  /// </summary>
  [ComVisible(false)]
  public static class ImageResizer
  {
    /// <summary>
    /// Получает размеры изображения.
    /// </summary>
    /// <param name="filePath">Путь к файлу.</param>
    /// <returns>Размеры изображения. Если файл не существует, то вернется null</returns>
    [ComVisible(false)]
    public static Size? GetImageDimension(string filePath)
    {
      Guard.ArgumentNotEmpty(filePath, "filePath");

      Size? result = null;
      // Any failure to open or decode the file, such as a missing path or an unsupported format,
      // is swallowed and null is returned.
      try
      {
        using (var image = Image.FromFile(filePath))
        {
          result = image.Size;
        }
      }
      catch
      {
      }

      return result;
    }

    /// <summary>
    /// Resize uploaded image file.
    /// </summary>
    /// <param name="originalFileNameWithPath">Physical path of original file.</param>
    /// <param name="height">Height of image.</param>
    /// <param name="width">Width of image.</param>
    /// <param name="crop">If value equals "center", then image centered and croped to target dimension; otherwise image will be stretched.</param>
    /// <param name="isExisting">return true if original file is existed otherwise return false</param>
    /// <returns>File path of resized file.</returns>
    [ComVisible(false)]
    public static string GetOrResize(string originalFileNameWithPath, int height, int width, string crop, out bool isExisting)
    {
      // This stays true when a cached resized file already exists, without checking the original.
      isExisting = true;
      var isCenterCrop = (crop != null) && (crop.ToLower() == "center");
      var resizedPath = Path.GetFileName(originalFileNameWithPath);
      // Example: ".../img/a.jpg" at 300x200 with center crop gives
      // ".../img/crop_center_300x200/a.jpg". A height of int.MaxValue gives folder "w300".
      var dirPath = Path.GetDirectoryName(originalFileNameWithPath);

      // Изображение только с размером высоты или с размером длины.
      var sizeDir = height == int.MaxValue ? string.Format("w{0}", width) : width == int.MaxValue ? string.Format("h{0}", height) : string.Format("{0}x{1}", width, height);

      // Название папки зависит от типа кропа.
      sizeDir = isCenterCrop ? string.Format("crop_center_{0}", sizeDir) : sizeDir;

      // Объединяем папку с изображениями с той же папкой но уже с размерами
      sizeDir = Path.Combine(dirPath, sizeDir);

      // Объединяем папку с размерами и имя файла с расширением.
      resizedPath = Path.Combine(sizeDir, resizedPath);

      // An existing file in the size folder is returned as it is, so the folder acts as a cache.
      // A replaced original takes its resized copies with it (FileUploader).
      if (File.Exists(resizedPath) == false)
      {
        // Создаём каталоги, если их не создано.
        if (!Directory.Exists(sizeDir))
        {
          Directory.CreateDirectory(sizeDir);
        }

        if (File.Exists(originalFileNameWithPath))
        {
          using (var image = Image.FromFile(originalFileNameWithPath))
          {
            if (NeedToResize(image, height, width))
            {
              using (var destinationBitmap = GetResizedAndCropBitmap(image, height, width, crop))
              {
                // An image without a resolution (0 dpi) keeps the bitmap's default.
                if (image.HorizontalResolution > 0 && image.VerticalResolution > 0)
                  destinationBitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                // The source format's encoder is reused. GIF is re-encoded as PNG, and formats
                // with no encoder fall back to JPEG, while the file name and extension stay
                // unchanged.
                var imageCodecInfo = GetImageCodecInfo(image.RawFormat);
                using (var encParms = GetEncoderParameters())
                {
                  using (var fileStream = File.Create(resizedPath))
                  {
                    destinationBitmap.Save(fileStream, imageCodecInfo, encParms);
                  }
                }
              }
            }
            else
            {
              // When the image is small enough, nothing is written and the original path is
              // returned, so this check runs again on every call.
              resizedPath = originalFileNameWithPath;
            }
          }
        }
        else
        {
          isExisting = false;
        }
      }

      return resizedPath;
    }
    /// <summary>
    /// Gets image quality settings.
    /// </summary>
    private static long ImageQuality
    {
      get { return CmsConfiguration.ResizerImageQuality; }
    }

    /// <summary>
    /// Fits the target box while keeping the aspect ratio, where int.MaxValue means unconstrained.
    /// Example: 800x600 into 400x400 fits to 400x300; 600 &gt; 300 and 800 &gt; 400, so the result
    /// is true.
    /// </summary>
    private static bool NeedToResize(Image sourceImage, int newHeight, int newWidth)
    {
      Guard.ArgumentNotNull(sourceImage, "sourceImage");

      var coef = (double)sourceImage.Width / (double)sourceImage.Height;

      if (newHeight == int.MaxValue)
      {
        newHeight = (int)(newWidth / coef);
      }
      else if (newWidth == int.MaxValue)
      {
        newWidth = (int)(newHeight * coef);
      }
      else
      {
        var newHeightByWidth = (int)(newWidth / coef);
        if (newHeightByWidth < newHeight)
        {
          newHeight = newHeightByWidth;
        }
        else
        {
          newWidth = (int)(newHeight * coef);
        }
      }

      // If either source side is not larger than the fitted size, the original is used unscaled.
      return (sourceImage.Height > newHeight) && (sourceImage.Width > newWidth);
    }

    private static ImageCodecInfo GetImageCodecInfo(ImageFormat imageFormat)
    {
      Guard.ArgumentNotNull(imageFormat, "imageFormat");

      var imageFormatId = imageFormat.Guid;
      var imageEncoders = ImageCodecInfo.GetImageEncoders();

      if (imageFormatId == ImageFormat.Gif.Guid)
      {
        imageFormatId = ImageFormat.Png.Guid;
      }

      // Any format without a matching encoder falls back to the JPEG encoder.
      var result = imageEncoders.FirstOrDefault(c => c.FormatID == imageFormatId) ?? imageEncoders.First(c => c.FormatID == ImageFormat.Jpeg.Guid);

      return result;
    }

    private static EncoderParameters GetEncoderParameters()
    {
      var encoderParameters = new EncoderParameters(1);
      encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, ImageQuality);

      return encoderParameters;
    }

    /// <summary>
    /// Target sizes are clamped to the source. Center crop scales the image to cover the box and
    /// then crops it; otherwise the image is scaled to fit inside the box.
    /// </summary>
    private static Bitmap GetResizedAndCropBitmap(Image sourceImage, int height, int width, string crop)
    {
      Guard.ArgumentNotNull(sourceImage, "sourceImage");

      // Если новый размер выше чем у оригинала, то берём оригинал.
      height = height > sourceImage.Height ? sourceImage.Height : height;
      var originalHeight = height;
      width = width > sourceImage.Width ? sourceImage.Width : width;
      // originalWidth and originalHeight keep the clamped target for CropImage, while width and
      // height become the scaled size.
      var originalWidth = width;

      var isCenterCrop = crop != null && crop.ToLower() == "center";

      var originalCoef = (double)sourceImage.Width / (double)sourceImage.Height;
      var newHeightByWidth = (int)Math.Round(originalWidth / originalCoef); // Полученная высота с отношением сторон оригинального изображения при ширине = originalWidth.
      var newWidthByHeight = (int)Math.Round(originalHeight * originalCoef); // Полученная ширина с отношением сторон оригинального изображения при высоте = originalHeight.
      
      if (height == int.MaxValue)
      {
        height = newHeightByWidth;
      }
      else if (width == int.MaxValue)
      {
        width = newWidthByHeight;
      }
      else
      {
        // Example: 800x600 (ratio 1.333) to 300x300 sets width = round(300 × 1.333) = 400. It
        // draws 400x300 and then crops 300x300 at X = 50.
        if (isCenterCrop)
        {
          if (originalCoef != 1)
          {
            if (originalCoef < 1)
            {
              if (width != height)
              {
                var newHeight = (int)(width / originalCoef);

                if (newHeight < height)
                {
                  width = newWidthByHeight;
                }
                else
                {
                  height = newHeight;
                }
              }
              else
              {
                height = newHeightByWidth;
              }
            }
            else
            {
              if (width != height)
              {
                var newWidth = (int)(height * originalCoef);
                if (newWidth < width)
                {
                  height = newHeightByWidth;
                }
                else
                {
                  width = newWidth;
                }
              }
              else
              {
                width = newWidthByHeight;
              }
            }
          }
          else if (originalCoef == 1)
          {
            // For a square source, both sides take the larger target side so the square covers the
            // box. Example: 300x200 becomes 300x300, then cropped to 300x200 at Y = 50.
            if (originalWidth > originalHeight)
            {
              width = height = originalWidth;
            }
            else if (originalHeight > originalWidth)
            {
              width = height = originalHeight;
            }
          }
        }
        else
        {
          // Example: 800x600 into 400x400 gives 400 / 1.333 = 300 < 400, so the height becomes 300
          // and the width stays 400.
          var newWidth = (int)Math.Round(width / originalCoef);

          if (newWidth < height)
          {
            height = newWidth;
          }
          else
          {
            width = (int)Math.Round(originalHeight * originalCoef);
          }
        }
      }

      var destinationBitmap = new Bitmap(width, height);

      using (var graphics = Graphics.FromImage(destinationBitmap))
      {
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
        // The whole source is stretched to width x height, so those values alone set the aspect
        // ratio.
        graphics.DrawImage(sourceImage, 0, 0, width, height);
      }

      return isCenterCrop
              ? CropImage(destinationBitmap, originalWidth, originalHeight)
        : destinationBitmap;
    }

    private static Bitmap CropImage(Bitmap img, int width, int height)
    {
      // The rectangle is centered and clamped to the bitmap, with halves rounded down by integer
      // division.
      var rectangle =
      new Rectangle
      {
        Width = width > img.Width ? img.Width : width,
        Height = height > img.Height ? img.Height : height,
        X = img.Width > width ? (img.Width / 2) - (width / 2) : 0,
        Y = img.Height > height ? (img.Height / 2) - (height / 2) : 0
      };

      return img.Clone(rectangle, img.PixelFormat);      
    }
  }
}
