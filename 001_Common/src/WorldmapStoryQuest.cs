/*
 * Places the story quest marker at its saved position. It shows as a portal once the story index
 * reaches 25 and as a canvas before that. A zero position removes the marker.
 */
using UnityEngine;

public class WorldmapStoryQuest : MonoBehaviour
{
    [SerializeField] private GameObject _portal;
    [SerializeField] private GameObject _canvas;

    void Start()
    {
        _portal.SetActive(TelmeRix.Player.Instance.StoryIndex >= 25);
        _canvas.SetActive(TelmeRix.Player.Instance.StoryIndex < 25);
        
        Vector3 storyQuestPosition = MapDataController.Instance.StoryQuestPosition;
        if (storyQuestPosition == Vector3.zero)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = storyQuestPosition;
    }
}
