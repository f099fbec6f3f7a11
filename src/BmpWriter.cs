/*
 * Saves a System.Drawing.Bitmap to disk as an uncompressed 24-bit BMP file. SaveBitmap first fills
 * a file header and an info header, then writes each field in turn as raw bytes from BitConverter.
 * It then writes the pixel rows from bottom to top, padding each row to a four-byte boundary. The
 * two header structs only hold values; the byte layout on disk comes from the order of the writes.
 */
using System;
using System.IO;

public class BmpWriter
{
   /// <summary>
   /// Fourteen bytes once written: 2 for the type, 4 for the size, 2 and 2 reserved, and 4 for the
   /// offset of the pixel data.
   /// </summary>
   public struct BitmapFileHeader{
      public ushort     fileType;
      public uint       fileSize;
      public ushort     reserved1;
      public ushort     reserved2;
      public uint       dataOffset;
   }
   /// <summary>
   /// Forty bytes once written, the value stored in headerSize; with the 14-byte file header this
   /// gives the 54-byte dataOffset.
   /// </summary>
   public struct BitmapInfoHeader {
      public uint       headerSize;
      public int        width, height;
      public ushort     planes;
      public ushort     bitCount;
      public uint       compression;
      public uint       imageSize;
      public int        xPixelsPerMeter;
      public int        yPixelsPerMeter;
      public uint       colorsUsed;
      public uint       colorsImportant;
   }

   public BmpWriter()
   {
   }
   
   public void SaveBitmap(string fileName, System.Drawing.Bitmap image)
   {
      FileStream stream = new FileStream(fileName, FileMode.Create);
      try {
         BitmapFileHeader bmfHeader; 
         // Written little-endian this becomes the bytes 'B' then 'M', the BMP signature.
         bmfHeader.fileType = 0x4D42;
         bmfHeader.dataOffset = 54u;
      
         BitmapInfoHeader bmiHeader;
         const uint FILL_BYTES = 3;
         // Each row is padded to a multiple of four bytes. For a width of 5, rows hold 15 bytes
         // and 15 % 4 = 3, so 1 fill byte; for a width of 4, 12 % 4 = 0 and the outer % 4 turns
         // the resulting 4 into 0.
         uint remBytes = (4 - ((uint)image.Width * FILL_BYTES) % 4) % 4;
         uint width = FILL_BYTES * (uint) image.Width + remBytes;
         // With that stride a 5x3 image takes 16 * 3 = 48 bytes, and the file size is 54 + 48 =
         // 102.
         uint imageSize = (uint) image.Height * width;
         bmfHeader.fileSize = bmfHeader.dataOffset + imageSize;
         bmfHeader.reserved1 = bmfHeader.reserved2 = 0;

         bmiHeader.headerSize      = 40u;
         bmiHeader.width           = image.Width;
         // A positive height marks the rows as stored bottom-up, which is why the row loop runs
         // from the last y down to 0.
         bmiHeader.height          = image.Height;
         bmiHeader.planes          = 1;        // default
         bmiHeader.bitCount        = 24;       // RGB
         bmiHeader.compression     = 0;
         bmiHeader.imageSize       = imageSize;
         bmiHeader.xPixelsPerMeter = bmiHeader.yPixelsPerMeter = 0;
         bmiHeader.colorsUsed      = 0;
         bmiHeader.colorsImportant = 0;

         // The order of these writes fixes the file layout; BitConverter emits host byte order,
         // which matches the little-endian BMP fields on a little-endian machine.
         byte[] bmfHeaderBytes = BitConverter.GetBytes(bmfHeader.fileType);
         stream.Write(bmfHeaderBytes, 0, bmfHeaderBytes.Length);
         bmfHeaderBytes = BitConverter.GetBytes(bmfHeader.fileSize);
         stream.Write(bmfHeaderBytes, 0, bmfHeaderBytes.Length);
         bmfHeaderBytes = BitConverter.GetBytes(bmfHeader.reserved1);
         stream.Write(bmfHeaderBytes, 0, bmfHeaderBytes.Length);
         bmfHeaderBytes = BitConverter.GetBytes(bmfHeader.reserved2);
         stream.Write(bmfHeaderBytes, 0, bmfHeaderBytes.Length);
         bmfHeaderBytes = BitConverter.GetBytes(bmfHeader.dataOffset);
         stream.Write(bmfHeaderBytes, 0, bmfHeaderBytes.Length);
      
         byte[] bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.headerSize);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.width);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.height);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.planes);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.bitCount);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.compression);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.imageSize);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.xPixelsPerMeter);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.yPixelsPerMeter);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.colorsUsed);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);
         bmiHeaderBytes = BitConverter.GetBytes(bmiHeader.colorsImportant);
         stream.Write(bmiHeaderBytes, 0, bmiHeaderBytes.Length);

         byte[] lineBytes = new byte[image.Width * FILL_BYTES];
         // All zero bytes, written after each row to reach the padded stride.
         byte[] fillBytes = new byte[(int)remBytes];
         for (int y = image.Height-1; y >= 0  ; --y ) {
            for(int i=0; i < image.Width ; ++i) {
               int index = i * (int)FILL_BYTES;
               System.Drawing.Color c = image.GetPixel(i, y);
               // Pixels are stored blue, green, red, and any alpha in the source is dropped.
               lineBytes[index]    = c.B;
               lineBytes[index + 1]= c.G;
               lineBytes[index + 2]= c.R;
            }
            stream.Write(lineBytes, 0, lineBytes.Length);
            stream.Write(fillBytes, 0, fillBytes.Length);
         }
      } finally {
         // Runs even if a pixel read or a write throws, so the file handle is released.
         stream.Close();
      }
   }
}
