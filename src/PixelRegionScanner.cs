/*
 * Flood fills a region of one colour using per-pixel states: 0 unknown, 1 matches the target, 2
 * filled, 3 other colour. Initialize sizes the state grid, and CollectBoundaryPoints is called
 * repeatedly, each call filling the horizontal spans through the given seeds and returning seeds
 * from the rows above and below. PaintMarkedPixels then colours every filled pixel and discards
 * the grid.
 */
using System;
using System.Drawing;

public class PixelRegionScanner
{
	private byte[,] pixelStates;

	private Color targetColor;

	private Color replacementColor;

	public PixelRegionScanner()
	{
	}

	/// <summary>
	/// On entry count is the number of valid seeds and on exit the number returned; an empty array
	/// means the fill is finished.
	/// </summary>
	public Point[] CollectBoundaryPoints(Point[] seeds, Bitmap bitmap, ref int count)
	{
		byte unfilled = 1;
		Point[] nextSeeds = new Point[bitmap.Width * bitmap.Height];
		int seedCount = count;
		count = 0;
		for (int i = 0; i < seedCount; i++)
		{
			Point point = seeds[i];
			// Seeds already filled, including duplicates added by neighbouring spans, are skipped.
			if (GetPixelState(point.X, point.Y, bitmap) != unfilled)
			{
				continue;
			}
			int left = point.X;
			while (GetPixelState(left, point.Y, bitmap) == unfilled)
			{
				left--;
				if (left < 0)
				{
					left = 0;
					break;
				}
			}
			// The loop stops one pixel past the span unless it reached column 0: with matches at 3
			// to 7 and a seed at 5, left stops at 2 and steps back to 3.
			if (GetPixelState(left, point.Y, bitmap) != unfilled)
			{
				left++;
			}
			int right = point.X;
			while (GetPixelState(right, point.Y, bitmap) == unfilled)
			{
				right++;
				if (right >= bitmap.Width)
				{
					right--;
					break;
				}
			}
			if (GetPixelState(right, point.Y, bitmap) != unfilled)
			{
				right--;
			}
			if (point.Y > 0)
			{
				for (int x = left; x <= right; x++)
				{
					if (GetPixelState(x, point.Y - 1, bitmap) == unfilled)
					{
						nextSeeds[count].X = x;
						nextSeeds[count].Y = point.Y - 1;
						count++;
					}
				}
			}
			if (point.Y < bitmap.Height - 1)
			{
				for (int x = left; x <= right; x++)
				{
					if (GetPixelState(x, point.Y + 1, bitmap) == unfilled)
					{
						nextSeeds[count].X = x;
						nextSeeds[count].Y = point.Y + 1;
						count++;
					}
				}
			}
			for (int x = left; x <= right; x++)
			{
				MarkFilled(x, point.Y);
			}
		}
		if (count > 0)
		{
			return nextSeeds;
		}
		return new Point[0];
	}

	private void MarkFilled(int x, int y)
	{
		pixelStates[x, y] = 2;
	}

	public void Initialize(Bitmap bitmap, Color target, Color replacement)
	{
		pixelStates = new byte[bitmap.Width, bitmap.Height];
		targetColor = target;
		replacementColor = replacement;
	}

	private byte GetPixelState(int x, int y, Bitmap bitmap)
	{
		// Caches each pixel's colour comparison, so GetPixel runs at most once per pixel.
		if (pixelStates[x, y] != 0)
		{
			return pixelStates[x, y];
		}
		if (bitmap.GetPixel(x, y) == targetColor)
		{
			pixelStates[x, y] = 1;
		}
		else
		{
			pixelStates[x, y] = 3;
		}
		return pixelStates[x, y];
	}

	internal void PaintMarkedPixels(Bitmap bitmap, Color color)
	{
		for (int i = 0; i < bitmap.Width; i++)
		{
			for (int j = 0; j < bitmap.Height; j++)
			{
				if (pixelStates[i, j] == 2)
				{
					bitmap.SetPixel(i, j, color);
				}
			}
		}
		pixelStates = null;
		GC.Collect();
	}
}
