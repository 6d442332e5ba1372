using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fields are assigned in the Inspector; Start and Update are empty, so the component does nothing
/// at runtime yet.
/// </summary>
public class DMScrollViewHelper2 : MonoBehaviour 
{
    [SerializeField] ScrollRect _scrollRect;
    [SerializeField] float _scrollSpeed;

	void Start () 
    {
	    
	}

    void Update()
    {
    }
}
