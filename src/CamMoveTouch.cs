using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The planetary system camera: a picked planet draws it to the planet's front, where the planet panel
/// opens once it arrives; going back draws it out to where it started.
/// </summary>
public class CamMoveTouch : MonoBehaviour
{
    public static event Action camAnimComplete;

    public float moveTime = 1f;

    private Vector3 startPosition;
    private bool moving;

    void Awake()
    {
        startPosition = transform.position;
    }

    void OnEnable()
    {
        Planet.planetSelected += HandleplanetSelected;
    }

    void OnDisable()
    {
        Planet.planetSelected -= HandleplanetSelected;
    }

    private void HandleplanetSelected(Planet planet, PointerEventData touchData)
    {
        if (!moving)
        {
            MoveTo(planet.GetPlanetFront().transform.position);
        }
    }

    public void MoveBack()
    {
        MoveTo(startPosition);
    }

    private void MoveTo(Vector3 position)
    {
        moving = true;
        LeanTween.move(gameObject, position, moveTime).setOnComplete(() =>
        {
            moving = false;
            if (camAnimComplete != null)
                camAnimComplete();
        });
    }
}
