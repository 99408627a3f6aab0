using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Класс обучения, который можно показывать по мере необходимости
/// </summary>
public class Tutorial : LevelMessage
{
	/// <summary>
	/// Указывает на необходимость разместить диалоговое окно по центру игрового экрана
	/// </summary>
	[SerializeField][FormerlySerializedAs("_fitScreen")] private bool _uiTutorial;

	public bool UITutorial {
		get {
			return _uiTutorial;
		}
	}

	/// <summary>
	/// Указывает на необходимость показа подсказки до начала уровня
	/// </summary>
	[SerializeField] private bool _showBeforeStart; 

	public bool ShowBeforeStart {
		get {
			return _showBeforeStart;
		}
	}

	/// <summary>
	/// Выводит обучение только в casual моде
	/// </summary>
	[SerializeField] private bool _casualMode;

	/// <summary>
	/// Метод, выполняющийся при инициализации класса, отвечает за изменение стилей компонентов
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		Text commonText = GetComponentInChildren<Text>(true);

		commonText.color = new Color(0.31f, 0.18f, 0.015f, 1f);
		Outline outline = commonText.gameObject.AddComponent<Outline>();
		outline.effectDistance = new Vector2(2f, 2f);
		outline.effectColor = new Color(1f, 1f, 1f, 0.78f);
	}

	/// <summary>
	/// Метод показа обучения
	/// </summary>
	public override void Show()
	{
		if (ProfileManager.GetCurrentProfile ().ShowTutor
		  && (_levelMessageClose.Triggers.Count == 0 || !_levelMessageClose.Complete)
		  && (!_casualMode || ProfileManager.GetCurrentProfile().GameMode == GameMode.Arcade)) {
			base.Show ();

			if (_levelMessageClose.Triggers.Count > 0)
			{
				_levelMessageClose.CloseCoroutine = StartCoroutine (CloseCoroutine ());
			}
		} else {
			_levelMessageClose.Deactivate ();
		}
	}

	private IEnumerator CloseCoroutine()
	{
		yield return new WaitForSeconds (10f);
		_levelMessageClose.Deactivate ();
	}
}
