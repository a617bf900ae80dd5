/*
 * Places a screen-space help arrow texture and two text labels in one of five fixed pixel layouts.
 * Each label gets an outline made of four black copies shifted 2 pixels up, down, right and left.
 * Each Move method sets the arrow's inset and the label offsets, repeats the offsets on the
 * outline copies through FillBackText, then sends Run to both labels through OnMoved. The labels
 * HelpTaskBtnText and HelpTaskBtnText_2 and their copies _b1 to _b4 are found by name on every
 * call, and each of them must exist in the scene. Visibility and text changes are applied to each
 * label and its copies together.
 */
using UnityEngine;

public class TaskArrow : MonoBehaviour 
{
    private float text_1 = 0f;
    
    private float text_2 = 0f;
    
    /// <summary>
    /// Uses the same 68 by 74 arrow as MoveToRails but with negative y values: -100 for the arrow,
    /// -300 and -280 for the labels.
    /// </summary>
    public void MoveAway()
    {
        guiTexture.pixelInset = new Rect(0.0f, -100.0f, 68.0f, 74.0f);
        
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.pixelOffset = new Vector2(35.0f, -300.0f);
        FillBackText("HelpTaskBtnText_b", 35, -300);    // back text
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.pixelOffset = new Vector2(20.0f, -280.0f);
        FillBackText("HelpTaskBtnText_2_b", 20, -280);
        
        OnMoved();
    }
    
    public void MoveToRails()
    {
        guiTexture.pixelInset = new Rect(60.0f, 175.0f, 68.0f, 74.0f);
        
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.pixelOffset = new Vector2(35.0f, 300.0f);
        FillBackText("HelpTaskBtnText_b", 35, 300);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.pixelOffset = new Vector2(20.0f, 280.0f);
        FillBackText("HelpTaskBtnText_2_b", 20, 280);
        
        OnMoved();
    }
    
    public void MoveToTrains()
    {
        guiTexture.pixelInset = new Rect(160.0f, 185.0f, 68.0f, 74.0f);
        
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.pixelOffset = new Vector2(130.0f, 300.0f);
        FillBackText("HelpTaskBtnText_b", 130, 300);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.pixelOffset = new Vector2(115.0f, 280.0f);
        FillBackText("HelpTaskBtnText_2_b", 115, 280);
        
        OnMoved();
    }

    public void MoveToFirstTrain()
    {
        guiTexture.pixelInset = new Rect(68.0f, 105.0f, 68.0f, 74.0f);
        
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.pixelOffset = new Vector2(15.0f, 230.0f);
        FillBackText("HelpTaskBtnText_b", 15, 230);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.pixelOffset = new Vector2(75.0f, 210.0f);
        FillBackText("HelpTaskBtnText_2_b", 75, 210);
        
        OnMoved();
    }
    
    public void MoveToSecondRail()
    {
        guiTexture.pixelInset = new Rect(348.0f, 105.0f, 68.0f, 74.0f);
        
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.pixelOffset = new Vector2(255.0f, 230.0f);
        FillBackText("HelpTaskBtnText_b", 255, 230);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.pixelOffset = new Vector2(255.0f, 210.0f);
        FillBackText("HelpTaskBtnText_2_b", 255, 210);
        
        OnMoved();
    }
    
    /// <summary>
    /// Hiding also sends Pause to both labels and, through SetBackVisibility, to every outline
    /// copy. Showing sends nothing, so the animation starts again only on the next move.
    /// </summary>
    public void SetVisibility(bool active)
    {
        guiTexture.enabled = active;
        
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.enabled = active;
        SetBackVisibility("HelpTaskBtnText_b", active);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.enabled = active;
        SetBackVisibility("HelpTaskBtnText_2_b", active);
        
        if (!active)
        {
            textZ.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
            textZ_2.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void OnMoved()
    {
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.SendMessage("Run", SendMessageOptions.DontRequireReceiver);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.SendMessage("Run", SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// Distance in pixels between each outline copy and its label.
    /// </summary>
    private int text_offset = 2;
    
    /// <summary>
    /// Tints the outline copies _b1 to _b4 of both labels black once, at start.
    /// </summary>
    private void Start()
    {
        string textZ = "HelpTaskBtnText_b";
        string textZ_2 = "HelpTaskBtnText_2_b";
        for (int i = 1; i < 5; i++)
        {
            GameObject text_out = GameObject.Find(textZ + i);
            text_out.guiText.material.color = Color.black;
            
            GameObject text_out_2 = GameObject.Find(textZ_2 + i);
            text_out_2.guiText.material.color = Color.black;
        }
    }
    
    /// <summary>
    /// Copy 1 goes up, 2 down, 3 right and 4 left. With x 35 and y 300 they land at (35, 302), (35,
    /// 298), (37, 300) and (33, 300). Each copy is also sent Run.
    /// </summary>
    private void FillBackText(string name, int x, int y)
    {
        for (int i = 1; i < 5; i++)
        {
            GameObject text_out = GameObject.Find(name + i);
            if (i == 1)
            {
                text_out.guiText.pixelOffset = new Vector2(x, y + text_offset);
            }
            else if (i == 2)
            {
                text_out.guiText.pixelOffset = new Vector2(x, y - text_offset);
            }
            else if (i == 3)
            {
                text_out.guiText.pixelOffset = new Vector2(x + text_offset, y);
            }
            else if (i == 4)
            {
                text_out.guiText.pixelOffset = new Vector2(x - text_offset, y);
            }
            text_out.SendMessage("Run", SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void SetBackVisibility(string name, bool active)
    {
        for (int i = 1; i < 5; i++)
        {
            GameObject text_out = GameObject.Find(name + i);
            text_out.guiText.enabled = active;
            if (!active)
            {
                text_out.SendMessage("Pause", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    private void SetBackText(string name, string text)
    {
        for (int i = 1; i < 5; i++)
        {
            GameObject text_out = GameObject.Find(name + i);
            text_out.guiText.text = text;
        }
    }
    
    /// <summary>
    /// Sets the first label and its outline and empties the second, so ChangeText_2_To must come
    /// after this call to show a second line.
    /// </summary>
    public void ChangeTextTo(string str)
    {
        GameObject textZ = GameObject.Find("HelpTaskBtnText");
        textZ.guiText.text = str;
        SetBackText("HelpTaskBtnText_b", str);
        
        GameObject textZ_2 = GameObject.Find("HelpTaskBtnText_2");
        textZ_2.guiText.text = string.Empty;
        SetBackText("HelpTaskBtnText_2_b", string.Empty);
    }
    
    public void ChangeText_2_To(string str)
    {
        GameObject textZ = GameObject.Find("HelpTaskBtnText_2");
        textZ.guiText.text = str;
        SetBackText("HelpTaskBtnText_2_b", str);
    }
}
