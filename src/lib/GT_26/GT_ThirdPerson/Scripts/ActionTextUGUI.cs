/*
 * Shows a floating text popup at a world position on a UI canvas. ShowActionText activates the
 * object, sets the text and runs a 1.5-second lifespan in which the label scales in, drifts to a
 * random spot, fades out and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TMPro;

public class ActionTextUGUI : MonoBehaviour
{
    public bool testAnimateOnEnable;
    public TextMeshProUGUI labelTMP;

    private Canvas _canvas;
    private CanvasScaler _canvasScaler;
    private RectTransform _rect;

    private bool _started;


    private void Awake()
    {
        _rect = GetComponent<RectTransform>();
        _canvas = GetComponentInParent<Canvas>();
        _canvasScaler = _canvas.GetComponent<CanvasScaler>();
    }

    

    private void Start()
    {
        StartOrEnable();
    }

    private void OnEnable()
    {
        if (_started)
        {
            StartOrEnable();
        }
    }

    private void StartOrEnable()
    {
        _started = true;

        //Testing:
        if (testAnimateOnEnable)
        {
            ShowActionText("Test!!!", new Vector3(0, 0, 30));
        }
        
    }

    void Update()
    {

    }



    public void ShowActionText(string message, Vector3 worldPos)
    {
        // Activation comes first because a coroutine cannot be started on an inactive object.
        gameObject.SetActive(true);
        labelTMP.text = message;
        StartCoroutine(ActionTextLifeSpan(worldPos));

    }



    IEnumerator ActionTextLifeSpan(Vector3 worldPos)
    {
        GetComponent<CanvasGroup>().alpha = 1;
        _rect.anchoredPosition = _canvas.WorldToCanvas(worldPos, Camera.main);
        _rect.localScale = Vector3.zero;
        _rect.DOScale(1f, .25f).SetEase(Ease.OutElastic);



        // Endpoints scale with the canvas reference resolution: at 1920 by 1080, x shifts by up to
        // 192 and the target height lands between about 410 and 475.
        float xEndpos = (_rect.anchoredPosition.x + Random.Range(-.1f, .1f) * _canvasScaler.referenceResolution.x);
        _rect.DOLocalMove(new Vector3(xEndpos, Random.Range(.38f, .44f) * _canvasScaler.referenceResolution.y, 0), 1f).SetRelative(false).SetEase(Ease.OutQuad);
        // The fade runs from 0.75 s to 1.25 s, finishing before deactivation at 1.5 s.
        GetComponent<CanvasGroup>().DOFade(0, .5f).SetDelay(.75f);



        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
    }
}
