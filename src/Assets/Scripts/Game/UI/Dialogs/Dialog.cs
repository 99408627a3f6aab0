using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс диалогового окна, которое можно показывать по мере необходимости
/// </summary>
public class Dialog : LevelMessage
{
	/// <summary>
	/// Набор возможных эмоций, которые могут передаваться аниматору диалогового окна
	/// </summary>
	private enum EmotionType
	{
		/// <summary>
		/// The animator receives these as integers (Normal 0, Evil 1, Wondering 2), so reordering
		/// or inserting members changes which emotion each dialog shows.
		/// </summary>
		Normal,
		Evil,
		Wondering
	}

	/// <summary>
	/// Текущая эмоция, передаваемая аниматору диалогового окна
	/// </summary>
	[SerializeField] private EmotionType Emotion;

	/// <summary>
	/// Ссылка на аниматор диалогового окна
	/// </summary>
	private Animator DialogAnimator;

	/// <summary>
	/// Метод, выполняющийся при инициализации класса, отвечает за подготовку дочерних элементов
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// Only the first child named "TextArea" is set up; the loop stops there, so any later
		// child with that name keeps its original layout.
		for(int i = 0; i < Container.transform.childCount; ++i)
		{
			Transform child = Container.transform.GetChild(i);
			if(child.name != "TextArea")
			{
				continue;
			}

			ContentSizeFitter sizeFitter = child.gameObject.AddComponent<ContentSizeFitter>();
			sizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
			HorizontalLayoutGroup layoutGroup = child.gameObject.AddComponent<HorizontalLayoutGroup>();
			// Padding is left 70, right 20, top 30, bottom 30, so the fitted height is the text
			// height plus 60.
			layoutGroup.padding = new RectOffset(70, 20, 30, 30);
			layoutGroup.childAlignment = TextAnchor.MiddleCenter;
			layoutGroup.childControlHeight = true;
			layoutGroup.childControlWidth = true;
			layoutGroup.childForceExpandHeight = true;
			layoutGroup.childForceExpandWidth = true;
			// The TextArea child must carry an Image; a sliced sprite keeps its borders
			// unstretched as the fitter changes the height.
			child.GetComponent<Image>().type = Image.Type.Sliced;

			Vector3 localPosition = child.localPosition;
			child.localPosition = new Vector3(localPosition.x, localPosition.y + 50, localPosition.z);

			break;
		}
	}
	/// <summary>
	/// Вызывается после завершения анимированной печати
	/// </summary>
	private void OnTypewriterComplete()
	{
		DialogAnimator.SetBool(AnimatorStringsHashesCache.GetStringHash("Speaking"), false);
	}

	/// <summary>
	/// Метод показа диалогового окна
	/// </summary>
	public override void Show()
    {
		base.Show();

		// The animator is looked up again on every Show, including inactive children; the
		// typewriter callback uses it, so Show must run before typing completes.
		DialogAnimator = gameObject.GetComponentInChildren<Animator> (true);
		DialogAnimator.SetInteger(AnimatorStringsHashesCache.GetStringHash("EmotionType"), (int)Emotion);

		gameObject.GetComponentInChildren<TypewriterText>(true).SetDelegate(OnTypewriterComplete);
	}
}
