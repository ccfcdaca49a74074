/*
 * Pairs a plan vertex model with its scene view, shows the view's mesh renderer only while
 * selected, and places the view at the model's position on a fixed-height plane. Select toggles
 * the view's selected flag and UnSelect always clears it; both go through OnSelect, which keeps
 * renderEnabled and the renderer in step.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using Vertex = Lanvafen.MelvoVio.Models.Vertex;

public class VertexController : ISelect
{
    public Vertex model;
    public VertexAndLineView view;
    private bool renderEnabled;

    public VertexController(Vertex vertex, GameObject view)
    {
        model = vertex;
        // Every other method dereferences view, so the object passed in needs a VertexAndLineView
        // component.
        this.view = view.GetComponent<VertexAndLineView>();
        renderEnabled = false;
    }

    public void UnSelect()
    {
        OnSelect(false);
    }

    public void Select()
    {
        if (view.selected)
            OnSelect(false);
        else
            OnSelect(true);
    }

    public void DrawDownVertexSet()
    {
        view.GetComponent<Collider>().enabled = true;
        // The collider is turned on so the vertex can be picked, while unselected vertices are
        // hidden and selected ones stay visible.
        if (!view.selected) view.GetComponent<MeshRenderer>().enabled = false;
    }

    public void UpdatePosition()
    {
        // The model's 2D X maps to world X and its Y to world Z, at the same 6.05 height used when
        // the marker is spawned.
        view.transform.position = new Vector3(model.Data.X, 6.05f, model.Data.Y);
    }
    
    private void OnSelect(bool select)
    {
        view.selected = select;
        renderEnabled = select;
        var mr = view.GetComponent<MeshRenderer>();
        if (mr)
        {
            mr.enabled = renderEnabled;
        }
        else
        {
            Debug.LogException(new System.Exception("Lq:VertexController-001"));
        }
    }
}
