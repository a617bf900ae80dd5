using UnityEngine;

/// <summary>
/// Plays a sprite-sheet animation by moving the "_MainTex" offset across a grid of frames laid out
/// left to right, top to bottom.
/// </summary>
public class Animation2D : MonoBehaviour
{
	public Vector2 countFrame;
	public float changeInterval = 0.23f;
	public bool animate = true;
	public int fixedRow = -1;
	public bool rivers = false;
	private bool riversDir = true;
	private int index = 0;                   //The current animation frame, 0 is the first frame
	private float prevPointTime = 0;          //The time we last switched frame
	private Vector2 size;                    //The size of a single frame animation
	private int colCount;
	private int rowCount;
	public Vector2 texSize;
	private Renderer myRenderer = null;
	public Vector2 CountFrame
	{
		get{
			if (myRenderer == null)
			{
				myRenderer = renderer;
			}
			colCount = (int)countFrame.x;
			rowCount = (int)countFrame.y;
			// A zero count on either axis means the grid is taken from the material's texture
			// scale instead, so a scale of 0.25 by 0.5 gives 4 columns and 2 rows.
			if (colCount == 0 || rowCount == 0)
			{
				size = myRenderer.material.GetTextureScale ("_MainTex");
				// Adding 0.5 before the int cast rounds to nearest, so a scale of 0.3333 still
				// yields 3 columns rather than 2.
				colCount = (int) (1 / size.x + 0.5f);
				rowCount = (int) (1 / size.y + 0.5f);
			}
			return new Vector2(colCount, rowCount);
		}
	}

	public void gotoAndStop(int i)
	{
		index = i;
		animate = false;
		if (myRenderer == null)
		{
			myRenderer = renderer;
		}
		updateSize();
		ShowFrame();
	}

	public void gotoAndPlay(int i)
	{
		index = i;
		animate = true;
	}

	/// <summary>
	/// Recomputes the frame grid and, for an explicit grid, sets the tiling and resizes the object
	/// to one frame at 100 pixels per world unit.
	/// </summary>
	public void updateSize()
	{
		float mx = 1;
		float my = 1;
		// A positive texSize restricts the grid to that many pixels of the texture; otherwise the
		// whole texture is used.
		if (texSize.x > 0)
			mx = texSize.x / myRenderer.material.mainTexture.width;

		if (texSize.y > 0)
			my = texSize.y / myRenderer.material.mainTexture.height;


		colCount = (int)countFrame.x;
		rowCount = (int)countFrame.y;
		if (colCount == 0 || rowCount == 0)
		{
			size = myRenderer.material.GetTextureScale ("_MainTex");
			colCount = (int) (1 / size.x + 0.5f);
			rowCount = (int) (1 / size.y + 0.5f);
		}
		else
		{
			size.x = mx / colCount;
			size.y = my / rowCount;

			myRenderer.material.SetTextureScale("_MainTex", size);
			// The size depends only on the frame size, so repeated calls keep the same size; the
			// sign is kept, so a mirrored object stays mirrored.
			transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) * size.x * myRenderer.material.mainTexture.width / 100,
												Mathf.Sign(transform.localScale.y) * size.y * myRenderer.material.mainTexture.height / 100, 1);
		}
	}

	void Start ()
	{
		if (myRenderer == null)
		{
			myRenderer = renderer;
		}
		updateSize();
	}

	void Update ()
	{
		if (myRenderer.enabled == false)
		{
			return;
		}
		
		if (Time.time - prevPointTime >= changeInterval && animate)
		{
			updateSize();
			// Moves the last-switch time back by the overshoot, capped at half an interval, so
			// frame timing does not drift while a long stall cannot trigger a burst of catch-up
			// frames.
			prevPointTime = (Time.time) - Mathf.Min (0.5f * changeInterval, Time.time - prevPointTime - changeInterval);

			// Ping-pong mode runs forward to the second-to-last frame and back to frame 1, so the
			// final and first frames are only shown while turning around.
			if (rivers)
			{
				if (riversDir)
				{
					index++;
					if (index >= colCount * rowCount - 1)
					{
						riversDir = false;
					}
				}
				else
				{
					index--;
					if (index <= 1)
					{
						riversDir = true;
					}
				}
			}
			else
			{
				//Change the index.
				index = (index + 1) % (colCount * rowCount);
			}

			ShowFrame();
		}
	}

	/// <summary>
	/// Shows the frame at index: its column, and its row unless fixedRow holds one.
	/// </summary>
	void ShowFrame ()
	{
		//This converts "index" into a 2 dimensional offset.
		//It first works out the column that we're on, and then works out which row row we're on.
		int indexU = index % colCount;
		int indexV = index / colCount;
		// A fixed row keeps the animation on that one row while only the column cycles.
		if (fixedRow != -1)
		{
			indexV = fixedRow;
		}

		if (index == colCount * rowCount)
		{
			indexV = rowCount - 1;
		}

		//Set the texture offset.
		var offset = myRenderer.material.GetTextureOffset ("_MainTex");
		offset.x = indexU * size.x;
		// Texture V runs bottom to top, so row 0 of the sheet sits at the top: with 2 rows,
		// row 0 gets offset 0.5 and row 1 gets 0.
		offset.y = 1.0f - (indexV + 1) * size.y;
		myRenderer.material.SetTextureOffset ("_MainTex", offset);
	}
}
