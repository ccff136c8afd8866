/*
 * Switches between the active and the shaded save button, and raises onSaveButton when the active
 * one is tapped.
 */
using System;
using UnityEngine;

public class EditDeckWindowGUI : MonoBehaviour
{
    public event Action onSaveButton;

    public GameObject saveButton;

    public GameObject saveButtonShaded;

    public void EnableSaveButton(bool enable)
    {
        saveButton.SetActive(enable);
        saveButtonShaded.SetActive(!enable);
    }

    public void OnSaveButtonTap()
    {
        onSaveButton.Fire();
    }
}
