/*
 * Base card for carousel children: Carousel passes each one its distance from the view's origin
 * every frame, which drives an Animator float and marks the card selected once it sits there.
 */
using UnityEngine;

/// <summary>
/// This script defines a carousel item. These items must be inside carousels.
/// </summary>
public class CarouselItem : MonoBehaviour
{
    [SerializeField]
    protected SVGImporter.SVGImage _background;

    [SerializeField]
    protected SVGImporter.SVGImage _item;

    [SerializeField]
    protected SVGImporter.SVGImage _infoIcon;

    [SerializeField]
    protected TMPro.TMP_Text _infoText;

    public bool IsSelected { get; set; }

    public bool Delete { get; protected set; }

    private Animator _animator;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private float _previousDistance = -1;

    public virtual void UpdateDistanceToCenter(float distance)
    {
        // Unchanged distances are skipped, and without an Animator IsSelected is never set here.
        if (Mathf.Approximately(_previousDistance, distance) || !_animator)
        {
            return;
        }

        _previousDistance = distance;

        // Scaled so that 300 units is 1; the animator gets the square root, so 75 units give 0.5.
        float dist = Mathf.Abs(distance) / 300f;

        _animator.SetFloat("CenterDistance", Mathf.Sqrt(dist));

        if (Mathf.Abs(dist) < 0.001f)
        {
            dist = 0;

            if (!IsSelected)
            {
                OnSelect();
            }
        }

        IsSelected = Mathf.Approximately(dist, 0);
    }

    protected virtual void OnSelect()
    {
    }
}
