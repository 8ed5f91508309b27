/*
 * Applies a serialized sorting layer name and order to every Renderer on the same object. It does
 * so in Awake and whenever the inspector edits the fields, including in edit mode. Each property
 * setter stores the value and immediately pushes it to all Renderers.
 */
using UnityEngine;

[RequireComponent (typeof (Renderer))]
[ExecuteInEditMode]
public class SortingLayer : MonoBehaviour {

	[SerializeField][SortingLayer] string layerName = "Default";
    [SerializeField] int orderInLayer;

	private Renderer _renderer;

	void Awake()
	{
		LayerName = layerName;
        OrderInLayer = orderInLayer;
	}

	void OnValidate()
	{
		LayerName = layerName;
        OrderInLayer = orderInLayer;
	}

	public string LayerName
	{
		get{
			return layerName;
		}
		set{
			layerName = value;
			// GetComponents covers every Renderer on the object, not only the one RequireComponent
			// demands.
			foreach(Renderer render in this.GetComponents<Renderer>()){
				render.sortingLayerName = layerName;
			}
		}
	}
    public int OrderInLayer
    {
        get{
            return orderInLayer;
        }
        set{
            orderInLayer = value;
            foreach(Renderer render in this.GetComponents<Renderer>()){
                render.sortingOrder = orderInLayer;
            }
        }
    }
}

/// <summary>
/// Attribute marking layerName; the shown code gives it no members.
/// </summary>
class SortingLayerAttribute : PropertyAttribute {}
