/*
 * Shows one pooled damage number: each enable schedules its own despawn after _lifeTime seconds,
 * and SetDamage re-formats the text only when the value changes.
 */
using TMPro;
using UnityEngine;

public class DamageFloater : MonoBehaviour
{
  [SerializeField]
  private TMP_Text _text;

  [SerializeField]
  private float _lifeTime = 2f;


  public DamageFloater()
  {

  }

  private void OnEnable()
  {
    ObjectPool.Despawn(gameObject, _lifeTime);
  }

  private float _damage = -1f;

  public void SetDamage(float damage, Color color, Vector3 size)
  {
    if (!Mathf.Approximately(damage, _damage))
    {
      _damage = damage;
      _text.text = damage.FormatBigNumber();
    }

    _text.color = color;
    _text.rectTransform.localScale = size;
  }
}
