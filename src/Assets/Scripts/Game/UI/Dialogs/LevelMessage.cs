using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Базовый класс для диалогового окна и обучения
/// </summary>
public class LevelMessage : TriggeredBehaviour
{
	/// <summary>
	/// Контейнер для элементов диалогового окна или обучения
	/// </summary>
	public RectTransform Container;

	/// <summary>
	/// Звук показа 
	/// </summary>
	private AudioData showSound;

	/// <summary>
	/// Звук сокрытия
	/// </summary>
	private AudioData hideSound;

	/// <summary>
	/// Время показа диалогового окна
	/// </summary>
	private float _showTime;

	/// <summary>
	/// Время показа диалогового окна
	/// </summary>
	/// <value>The show time.</value>
	public float ShowTime
	{
		get
		{
			return _showTime;
		}
		set
		{
			_showTime = value;
		}
	}

	/// <summary>
	/// Ссылка на компонент закрывания диалогового окна
	/// </summary>
	protected LevelMessageClose _levelMessageClose;

	/// <summary>
	/// Метод, выполняющийся при инициализации класса
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		Container = (RectTransform)transform.GetChild(0);
		showSound = Resources.Load<AudioData>("DialogShow");
		hideSound = Resources.Load<AudioData>("DialogClose");
		_levelMessageClose = GetComponent<LevelMessageClose>();
		_levelMessageClose.Activate();
	}

	/// <summary>
	/// Вызывается когда все тригеры выполнены
	/// </summary>
	protected override void TriggersComplete()
	{
		base.TriggersComplete();

		SceneSingleton<DialogManager>.Instance.ShowDialog(this);
	}

	/// <summary>
	/// Метод показа диалогового окна или обучения
	/// </summary>
	public virtual void Show()
	{
		_showTime = Time.realtimeSinceStartup;

		SceneSingleton<AudioManager>.Instance.PlaySound(showSound);

		Container.gameObject.SetActive(true);
	}

	/// <summary>
	/// Метод сокрытия диалогового окна
	/// </summary>
	public virtual void Hide()
	{
		SceneSingleton<AudioManager>.Instance.PlaySound(hideSound);

		Container.gameObject.SetActive(false);
	}
}
