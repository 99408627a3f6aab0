/*
 * One display slot in a gathered-items panel, with an image and a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticsIngredientItem : MonoBehaviour
{
    public Image _Image;
    public Text _Text;
}
