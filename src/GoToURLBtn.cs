/*
 * Opens the serialized _url through Application.OpenURL whenever the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoToURLBtn : UnityEngine.MonoBehaviour
{
    [SerializeField] string _url =string.Empty;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void Update()
    {
        
    }

    void OnClick()
    {
        Application.OpenURL(_url);
    }

}
