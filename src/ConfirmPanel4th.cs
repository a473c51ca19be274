/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using TMPro;
using Cysharp.Threading.Tasks;

public class ConfirmPanel4th : MonoBehaviour
{
	
}
