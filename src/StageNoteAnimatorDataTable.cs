/*
 * Serializable pairing of a note type with its animation prefab.
 */
using UnityEngine;
using static AppReference;

[System.Serializable]
public class StageNoteAnimatorDataTable
{
    public eNoteType noteType;
    public GameObject noteAnimationPrefab;
}
