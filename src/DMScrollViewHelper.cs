using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arena cards' scroller. Fields are assigned in the Inspector; the cards are the content's
/// children, and the scroller settles on the nearest one at _scrollSpeed (positions per second).
/// </summary>
public class DMScrollViewHelper : MonoBehaviour 
{
    [SerializeField] ScrollRect _scrollRect;
    [SerializeField] float _scrollSpeed;

    private int _selected = -1;

    /// <summary>
    /// Raised when the card the scroller is on changes.
    /// </summary>
    public event Action SelectionChanged;

    public DeathmatchCard CurrentDeathMatch
    {
        get
        {
            var cards = Cards();
            return cards.Length == 0 ? null : cards[Nearest(cards.Length)];
        }
    }

    public void ForceScrollTo(int index)
    {
        var count = Cards().Length;
        _scrollRect.horizontalNormalizedPosition = count < 2 ? 0 : Mathf.Clamp01((float)index / (count - 1));
        Notify(count);
    }

    private DeathmatchCard[] Cards()
    {
        return _scrollRect.content.GetComponentsInChildren<DeathmatchCard>();
    }

    private int Nearest(int count)
    {
        return count < 2 ? 0 : Mathf.Clamp(Mathf.RoundToInt(_scrollRect.horizontalNormalizedPosition * (count - 1)), 0, count - 1);
    }

    private void Notify(int count)
    {
        var nearest = Nearest(count);
        if (_selected == nearest)
            return;
        _selected = nearest;
        if (SelectionChanged != null)
            SelectionChanged();
    }

	void Start () 
    {
	    
	}

    void Update()
    {
        var count = Cards().Length;
        if (count < 2)
            return;
        _scrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(_scrollRect.horizontalNormalizedPosition,
            (float)Nearest(count) / (count - 1), _scrollSpeed * Time.unscaledDeltaTime);
        Notify(count);
    }
}
