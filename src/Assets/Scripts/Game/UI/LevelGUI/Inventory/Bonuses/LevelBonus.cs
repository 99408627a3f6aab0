using System.Collections.Generic;
using UnityEngine;

public class LevelBonus : ScriptableObject
{
	/// <summary>
	/// Название инвентарного предмета – бонуса 
	/// </summary>
	[SerializeField] private string _titleText;

    public string TitleText
    {
        get
        {
            return _titleText;
        }
    }


	/// <summary>
	/// Описание инвентарного предмета – бонуса 
	/// </summary>
	[SerializeField] private string _infoText;

	public string InfoText {
		get { 
			return _infoText;
		}
	}

	[SerializeField] private List<string> _infoTexts;

	public string GetInfoText(int grade) {
		// grade is 1-based: grade 1 reads the first entry; 0 or a grade above the count throws.
		return _infoTexts [grade-1];
	}

	/// <summary>
	/// Флаг, определяющий включен ли инвентарный предмет – бонус
	/// </summary>
	private bool _Active;

	/// <summary>
	/// Тип инвентарного предмета – бонуса
	/// </summary>
	[SerializeField]
	private BonusType _Type;

	[SerializeField]
	private float Duration;

	[SerializeField]
	private Sprite ActiveSprite;

	[SerializeField]
	private Sprite InactiveSprite;

	[SerializeField]
	private List<TaskCost> Costs;

	[SerializeField]
	private InventoryItem _InventoryItem;
	[SerializeField]
	private bool _CheckIfInventoryEquipped;


	public BonusType GetBonusType(){

		return _Type;

	}
	public InventoryItem GetInventoryItem()
	{
		return _InventoryItem;
	}

	public bool GetCheckIfInventoryEquipped(){
		return _CheckIfInventoryEquipped;
	}

    /// <summary>
    /// Возвращает значение флага активности
    /// </summary>
    /// <returns></returns>
    public bool IsActive()
	{
		return _Active;
	}

	public virtual bool ActiveInPanel ()
	{
		return true;
	}

	public virtual void OnEnable()
	{
		// _Active is not serialized, so every loaded asset starts inactive.
		_Active = false;
	}

	/// <summary>
	/// The activebonuses.
	/// </summary>
	private HashSet<IncreaseBonusDurationBonus> _activebonuses;

	/// <summary>
	/// Gets the duration.
	/// </summary>
	/// <returns>The duration.</returns>
	public float GetDuration() 
	{
		// Modifiers multiply: Duration 10 with active modifiers 1.5 and 2 gives 30; with none it
		// stays 10. Requires Level.Instance.
		float additional = 1f;

		if (_activebonuses == null) {
			_activebonuses = new HashSet<IncreaseBonusDurationBonus> ();
		}
		Level.Instance.GetActiveBonuses<IncreaseBonusDurationBonus>(this, ref _activebonuses);

		foreach (IncreaseBonusDurationBonus bonus in _activebonuses) {
			additional *= bonus.GetIncreaseModifier ();
		}

		return Duration * additional;
	}

    /// <summary>
    /// The bonus cost modifier bonuses.
    /// </summary>
    private HashSet<BonusCostModifierBonus> _bonusCostModifierBonuses;

    /// <summary>
    /// Модификация цены
    /// </summary>
    /// <returns></returns>
    public List<TaskCost> GetCosts()
    {
		if (_bonusCostModifierBonuses == null) {
			_bonusCostModifierBonuses = new HashSet<BonusCostModifierBonus> ();
		}
        List<TaskCost> returnCosts = new List<TaskCost>();

        // Modifiers multiply and the result is truncated: count 7 at 0.5 gives 3.
        float modifier = 1f;

		Level.Instance.GetActiveBonuses<BonusCostModifierBonus>(this, ref _bonusCostModifierBonuses);

		foreach (BonusCostModifierBonus bonus in _bonusCostModifierBonuses) {
			modifier *= bonus.GetCostModifier ();
		}

        foreach (TaskCost cost in Costs)
        {
            // A new TaskCost is built for each entry, so the serialized Costs keep their counts.
            TaskCost result = new TaskCost(cost);
            result.SetCount((int)(cost.GetCount() * modifier));
            returnCosts.Add(result);
        }

        return returnCosts;
    }

	/// <summary>
	/// Gets the active sprite.
	/// </summary>
	/// <returns>The active sprite.</returns>
	public Sprite GetActiveSprite()
	{
		return ActiveSprite;
	}

    /// <summary>
    /// Gets the inactive sprite.
    /// </summary>
    /// <returns>The inactive sprite.</returns>
    public Sprite GetInactiveSprite()
    {
        return InactiveSprite;
    }
		
	/// <summary>
	/// Включает инвентарный предмет – бонус на текущем уровне
	/// </summary>
	public virtual void EnableBonus()
	{
		if (!_Active) {
			_Active = true;

			// A second enable is ignored. Unlike DisableBonus, this requires Level.Instance.
			Level.Instance.ActivateBonus (this);
		}
	}

	/// <summary>
	/// Выключает инвентарный предмет – бонус на текущем уровне
	/// </summary>
	public virtual void DisableBonus()
	{
		if (Level.Instance != null && _Active) {
			_Active = false;

			Level.Instance.DeactivateBonus (this);
		}
	}
}
