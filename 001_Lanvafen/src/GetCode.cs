/*
 * Requests a verification code for phoneNum and codeType, then disables the button and runs a
 * 60-second countdown on its label before enabling it again. The countdown coroutine runs on the
 * shared MiniMonoBehaviour instance rather than on this object. Execute and OnDestroy stop it
 * through the routine field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class GetCode : MonoBehaviour
{
	private Button button;

	private Text text;

	public string phoneNum;

	public int codeType;

	private float time = 60;

	private IEnumerator routine;

	void Awake()
	{
		button = GetComponent<Button>();
		text = GetComponentInChildren<Text>();
		// Created here so the StopCoroutine calls in Execute and OnDestroy always get a non-null
		// routine.
		routine = TimeCount();
	}

	public void Execute()
	{
		if (string.IsNullOrEmpty(phoneNum))
		{
			return;
		}

		APIHelper.ApplyAuthCode(phoneNum, codeType, delegate (Empty empty, HTTPStatus status)
		{
			if (status == HTTPStatus.OK)
			{
				text.text = "重新发送(" + time + ")";
				text.color = new Color32(150, 150, 150, 255);
				text.fontSize = 28;
				button.interactable = false;
				MiniMonoBehaviour.Instance.StopCoroutine(routine);
				routine = TimeCount();
				MiniMonoBehaviour.Instance.StartCoroutine(routine);
			}
		});
	}

	void OnDestroy()
	{
		MiniMonoBehaviour.Instance.StopCoroutine(routine);
	}

	IEnumerator TimeCount()
	{
		// Starting from 60, each second lowers time by one and shows it, from 59 down to 0.
		// Afterwards the button is enabled again and time is reset to 60.
		while (time > 0)
		{
			yield return new WaitForSeconds(1);
			time--;
			text.text = "重新发送(" + time + ")";
		}
		if (time <= 0)
		{
			text.text = "发送验证码";
			text.color = new Color32(150, 150, 150, 255);
			text.fontSize = 30;
			button.interactable = true;
			time = 60;
		}
	}
}
