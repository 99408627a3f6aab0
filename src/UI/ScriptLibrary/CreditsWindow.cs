using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CreditsWindow : MonoBehaviour {
    [SerializeField]
    private Image tint;
    [SerializeField]
    private GameObject[] slides;
    public float delay;

    private int currSlideIndex;
    private WaitForSeconds waitForDelay;
    private WaitForFixedUpdate waitForSlideUpdate;

    private void Awake()
    {
        // Инициализация полей
        currSlideIndex = 0;
        waitForDelay = new WaitForSeconds(delay);
        waitForSlideUpdate = new WaitForFixedUpdate();
        // Запуск "просмотра" слоёв
        StopAllCoroutines();
        StartCoroutine(ShowSlides());
    }
    void OnMouseUp() {
        Debug.Log("click");
    }

    // Немедленно сменить слайд
    private void ChangeSlideImmediately()
    {
        StopAllCoroutines();
        ChangeSlideInAnimation();
        StartCoroutine(ShowSlides());
    }

    // Сменить слайд (без анимации)
    private void ChangeSlideInAnimation()
    {
        currSlideIndex = currSlideIndex + 1 > slides.Length - 1? 0 : currSlideIndex += 1;
        foreach (var slide in slides) slide.SetActive(false);
        slides[currSlideIndex].SetActive(true);
    }

    /// <summary>
    /// Выполняет смену слайдов
    /// </summary>
    private IEnumerator ShowSlides()
    {
        // Переборка в бесконечном цикле для выполнения смены слайдов
        while (true)
        {
            // Ждём пока пройдёт определённая задержка
            yield return waitForDelay;
            // Запускаем корутину смены слайдов за один цикл
            StartCoroutine(ChangeSlide());
        }
    }

    /// <summary>
    /// Сменить слайд
    /// </summary>
    private IEnumerator ChangeSlide()
    {
        // Подготовка к "переливанию"
        var _faded = tint.color.a == 0f;
        // Лимит, при котором необходимо сменить слайд
        float _limit = 0.8f;
        Color _currColor = tint.color;
        while (true)
        {
            // Проверка на лимит переключения слайда
            if (tint.color.a > _limit)
            {
                // Проверка перешёл ли трешхолд альфа-канала смены слайда
                _faded = tint.color.a < _limit;
                ChangeSlideInAnimation();
            }
            // "Переогащение" цвета в зависимости от состояния
            if (_faded) _currColor = new Color(tint.color.r, tint.color.g, tint.color.b, tint.color.a + Time.fixedDeltaTime);
            if (!_faded) _currColor = new Color(tint.color.r, tint.color.g, tint.color.b, tint.color.a - Time.fixedDeltaTime);
            tint.color = _currColor;
            // Проверка на окончание анимации
            if (tint.color.a <= 0)
            {
                _currColor = new Color(tint.color.r, tint.color.g, tint.color.b, 0);
                tint.color = _currColor;
                _faded = tint.color.a == 0f;
                break;
            }
            // Ждёт пока закончится шаг анимации
            yield return waitForSlideUpdate;
        }
    }
}
