/*
 * Draws an outline around a TextMesh by cloning its object four times, placing the clones 0.01
 * units off in different directions, tinting them black and making them children. The other
 * methods copy the text, anchor, scale and visibility to the original and the clones. SetChildrens
 * must run first, because setLocalScale and setTextAnchor use the clone fields it fills.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Renders a text mesh with a black outline made of child copies
/// </summary>
public class textScript : MonoBehaviour
{
    private GameObject sourceObject;
    private GameObject edgeUp;
    private GameObject edgeDown;
    private GameObject edgeLeft;
    private GameObject edgeRight;
    private Vector3 pos = new Vector3(0, 0, 0);
    /// <summary>
    /// Holds the four clones once SetChildrens has run. Until then it is empty, so ResetText,
    /// Render and NotRender affect only the original.
    /// </summary>
    private ArrayList edge = new ArrayList();

    public void setLocalScale(Vector3 t)
    {
        transform.localScale = t;
        // Resetting the children to scale one makes their effective size follow the parent's new
        // scale.
        edgeUp.transform.localScale = Vector3.one;
        edgeDown.transform.localScale = Vector3.one;
        edgeLeft.transform.localScale = Vector3.one;
        edgeRight.transform.localScale = Vector3.one;
    }

    public void setTextAnchor(TextAnchor t)
    {
        this.GetComponent<TextMesh>().anchor = t;
        edgeUp.GetComponent<TextMesh>().anchor = t;
        edgeDown.GetComponent<TextMesh>().anchor = t;
        edgeLeft.GetComponent<TextMesh>().anchor = t;
        edgeRight.GetComponent<TextMesh>().anchor = t;
    }

    /// <summary>
    /// Creates four slightly offset black copies as children to outline the text
    /// </summary>
    public void SetChildrens()
    {
        pos = this.transform.position;
        // Clones are placed at world offsets: Up and Down differ in x, Left and Right differ in z,
        // and all four sit 0.01 lower in y. Each starts with identity rotation.
        edgeUp = Instantiate(this.transform.gameObject, new Vector3(pos.x + 0.01f, pos.y - 0.01f, pos.z), Quaternion.identity) as GameObject;
        edgeDown = Instantiate(this.transform.gameObject, new Vector3(pos.x - 0.01f, pos.y - 0.01f, pos.z), Quaternion.identity) as GameObject;
        edgeLeft = Instantiate(this.transform.gameObject, new Vector3(pos.x, pos.y - 0.01f, pos.z + 0.01f), Quaternion.identity) as GameObject;
        edgeRight = Instantiate(this.transform.gameObject, new Vector3(pos.x, pos.y - 0.01f, pos.z - 0.01f), Quaternion.identity) as GameObject;

        edge.Add(edgeUp);
        edge.Add(edgeDown);
        edge.Add(edgeLeft);
        edge.Add(edgeRight);

        foreach (GameObject obj in edge)
            obj.transform.parent = transform;
        foreach (GameObject obj in edge)
        {
            textScript tScript = (textScript)obj.GetComponent("textScript");
            // Each clone is a full copy that includes this script. Removing the copy at once
            // leaves the clones with only the text mesh and renderer.
            DestroyImmediate(tScript);
        }
        foreach (GameObject obj in edge)
        {
            // Turns each clone by 90, 0, 180 degrees in its local space from identity; the
            // original's own rotation is not copied.
            obj.transform.Rotate(90, 0, 180);
        }
        foreach (GameObject obj in edge)
        {
            // Reading renderer.material gives each clone its own material instance, so tinting it
            // black does not change the original's shared material.
            obj.renderer.material.color = Color.black;
            obj.GetComponent<TextMesh>().anchor = this.GetComponent<TextMesh>().anchor;
        }
    }
    /// <summary>
    /// Resets the text.
    /// </summary>
    public void ResetText()
    {
        foreach (GameObject obj in edge)
        {
            // Copies the original's current text to the clones; call it after changing the
            // original's TextMesh text directly.
            obj.GetComponent<TextMesh>().text = transform.gameObject.GetComponent<TextMesh>().text;
        }
    }

    public void ResetText(string _text)
    {
        this.gameObject.GetComponent<TextMesh>().text = _text;
        foreach (GameObject obj in edge)
        {
            obj.GetComponent<TextMesh>().text = _text;
        }
    }

    /// <summary>
    /// Renders the text setting on
    /// </summary>
    public void Render()
    {
        // Switches the renderers of the original and of every clone together, so the outline is
        // shown or hidden along with the text.
        renderer.enabled = true;
        foreach (GameObject obj in edge)
        {
            obj.renderer.enabled = true;
        }
    }
    /// <summary>
    /// Renders the text setting off
    /// </summary>
    public void NotRender()
    {
        renderer.enabled = false;
        foreach (GameObject obj in edge)
        {
            obj.renderer.enabled = false;
        }
    }
}
