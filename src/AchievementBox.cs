/*
 * Component exposing the text meshes and transforms that display one achievement entry.
 */
using System;
using UnityEngine;
using Achievements;

public class AchievementBox : MonoBehaviour
{
	public TextMesh Title;

	public TextMesh Description;

	public Transform Progress;

	public Transform AchievedElement;

	public void Show(AchievementData data, bool achieved)
	{
	}
}
