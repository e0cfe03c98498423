/*
 * Unity component that only stores an id string and two UILabel references.
 */
using UnityEngine;
using DG.Tweening;

public class MpPlayerStats : MonoBehaviour {
    public string id;
    public UILabel username, money;
}
