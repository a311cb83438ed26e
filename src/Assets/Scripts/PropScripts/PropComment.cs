using UnityEngine;

/// <summary>
/// Permets d'écrire un commentaire dans l'inspecteur. Le commentaire n'est affiché que dans l'inspecteur, comme un champ de texte.
/// </summary>
public class PropComment : MonoBehaviour {

	[TextArea(3,12)]
	public string comment = string.Empty; //Named on PropComment

	void Awake () {
		// Only this component is destroyed, so the comment lives in the Inspector and nothing of
		// it remains at runtime.
		Destroy(this);
	}
}
