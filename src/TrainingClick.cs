/*
 * Provides a click handler whose body is empty, so clicks do nothing.
 */
using UnityEngine;

public class TrainingClick : MonoBehaviour
{


    public void OnClick()
    {
    }
}
