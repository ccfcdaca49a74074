/*
 * Shows one DXF layer as a UI panel. The first Set overload creates the panel under a parent,
 * names it after the layer and keeps the layer's colour index. Draw then loads that layer's
 * entities by the panel's name and builds UI objects for each entity kind in a fixed order, all in
 * the layer colour. Lists are created on first use and only appended to, so calling Draw twice
 * adds a second copy of every entity. Destroy removes the panel, and Unity removes the entity
 * objects parented to it along with it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DXFConvert;
using CAD;

public class LayerUI
{
    public GameObject obj;

    public List<LineUI> LineUIList { get; private set; }

    public List<LWPolyLineUI> LWPolyLineUIList { get; private set; }

    public List<MTextUI> MTextUIList { get; private set; }

    public List<TextUI> TextUIList { get; private set; }

    public List<CircleUI> CircleUIList { get; private set; }

    public List<ArcUI> ArcUIList { get; private set; }

    public List<DimensionUI> DimensionUIList { get; private set; }

    /// <summary>
    /// Index into ACI.aci taken from the layer's C62 field; every entity on the layer gets this one
    /// colour.
    /// </summary>
    int ACIColorIndex;

    public void Set(LAYER layer,Transform parent)
    {
        obj = Object.Instantiate(Resources.Load("CAD/Panel"), parent) as GameObject;
        obj.name = layer.C2;
        ACIColorIndex = layer.C62;
    }

    /// <summary>
    /// Only renames and recolours: obj must already exist from the other overload, or the first
    /// line throws.
    /// </summary>
    public void Set(LAYER layer)
    {
        obj.name = layer.C2;
        ACIColorIndex = layer.C62;
    }

    public void Draw(DXFStructure dxfStructure)
    {
        LayerData layerData = new LayerData();
        // Entities are looked up by the panel name, so renaming obj changes which layer's entities
        // are drawn.
        layerData.Load(obj.name, dxfStructure);
        // Later siblings render on top in Unity UI, so lines and polylines end up beneath arcs,
        // circles, texts and dimensions.
        DrawLine(layerData.LINEList);
        DrawLWPolyLine(layerData.LWPOLYLINEList);
        DrawArc(layerData.ARCList);
        DrawCircle(layerData.CIRCLEList);
        DrawText(layerData.TEXTList);
        DrawMText(layerData.MTEXTList);
        DrawDimension(layerData.DIMENSIONList);
    }

    public void Destroy()
    {
        // Only the GameObjects go; the UI lists keep their wrappers, whose obj fields then point
        // at destroyed objects.
        Object.Destroy(obj);
    }

    private void DrawLine(List<LINE> LINEList)
    {
        // Created on first use rather than in a constructor; the existing list is kept and
        // extended on later calls.
        if (LineUIList == null)
        {
            LineUIList = new List<LineUI>();
        }
        foreach (var cLine in LINEList)
        {
            LineUI lineUI = new LineUI();
            lineUI.Init(cLine);
            // Each entity is parented to this layer's panel, so moving, hiding or destroying the
            // panel acts on all of them.
            lineUI.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            LineUIList.Add(lineUI);
        }
    }

    private void DrawLWPolyLine(List<LWPOLYLINE> LWPOLYLINEList)
    {
        if (LWPolyLineUIList == null)
        {
            LWPolyLineUIList = new List<LWPolyLineUI>();
        }
        foreach (var LWPoly in LWPOLYLINEList)
        {
            LWPolyLineUI lWPolyLineUI = new LWPolyLineUI();
            lWPolyLineUI.Init(LWPoly);
            // Polylines get the same layer colour; per-entity colours are not read.
            lWPolyLineUI.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            LWPolyLineUIList.Add(lWPolyLineUI);
        }
    }

    private void DrawArc(List<ARC> ARCList)
    {
        if (ArcUIList == null)
        {
            ArcUIList = new List<ArcUI>();
        }
        foreach (var arc in ARCList)
        {
            ArcUI arcUI = new ArcUI();
            arcUI.Init(arc);
            arcUI.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            ArcUIList.Add(arcUI);
        }
    }

    private void DrawCircle(List<CIRCLE> CIRCLEList)
    {
        if (CircleUIList == null)
        {
            CircleUIList = new List<CircleUI>();
        }
        foreach (var circle in CIRCLEList)
        {
            CircleUI circleUI = new CircleUI();
            circleUI.Init(circle);
            // Circles are drawn after arcs, so they render above arcs that overlap them.
            circleUI.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            CircleUIList.Add(circleUI);
        }
    }

    private void DrawText(List<TEXT> TEXTList)
    {
        if (TextUIList == null)
        {
            TextUIList = new List<TextUI>();
        }
        foreach (var text in TEXTList)
        {
            TextUI tuextUi = new TextUI();
            tuextUi.Init(text);
            // Text comes after all geometric shapes, so labels are not covered by lines.
            tuextUi.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            TextUIList.Add(tuextUi);
        }
    }

    private void DrawMText(List<MTEXT> MTEXTList)
    {
        if (MTextUIList == null)
        {
            MTextUIList = new List<MTextUI>();
        }
        foreach (var mText in MTEXTList)
        {
            MTextUI mTextUI = new MTextUI();
            mTextUI.Init(mText);
            mTextUI.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            MTextUIList.Add(mTextUI);
        }
    }

    private void DrawDimension(List<DIMENSION> DIMENSIONList)
    {
        if (DimensionUIList == null)
        {
            DimensionUIList = new List<DimensionUI>();
        }
        foreach (var dimension in DIMENSIONList)
        {
            DimensionUI dimensionUI = new DimensionUI();
            dimensionUI.Init(dimension);
            // Dimensions are drawn last and so render above everything else on the layer.
            dimensionUI.Draw(obj.transform, ACI.aci[ACIColorIndex]);
            DimensionUIList.Add(dimensionUI);
        }
    }
}
