/*
 * Splits this object into a PieceCount grid of clones under the same parent, each scaled down by
 * the count on its axis and centred in its own cell; the original object stays where it is.
 */
using UnityEngine;

public class CutIntoPieces : MonoBehaviour {
	public Vector3 PieceCount;
	private GameObject _oriGo;
	private Vector3 _oriScale;
	private Vector3 _toScale;
	[SerializeField]
	public bool HasCut;
	void SetOri(){
		_oriGo = this.gameObject;
		_oriScale = transform.localScale;
	}


	[ContextMenu("Cut")]
	public void Cut(){
		if (HasCut)
			return;
		SetOri ();
		// Set before cloning, so every clone inherits HasCut as true and ignores Cut.
		HasCut = true;

		_toScale = new Vector3 (transform.localScale.x / PieceCount.x, transform.localScale.y / PieceCount.y, transform.localScale.z / PieceCount.z);
		// Corner of the original's box in local space, then shifted half a piece inward. Scale
		// (4,2,2) with PieceCount (2,1,1) gives pieces of (2,2,2) centred at x−1 and x+1.
		Vector3 originPos = new Vector3 (_oriGo.transform.localPosition.x - _oriScale.x/2, _oriGo.transform.localPosition.y - _oriScale.y/2, _oriGo.transform.localPosition.z - _oriScale.z/2);
		originPos += _toScale/2;
		for (int i = 0; i < PieceCount.x; i++) {
			for (int j = 0; j < PieceCount.y; j++) {
				for (int k = 0; k < PieceCount.z; k++) {
					var go = Instantiate (_oriGo,_oriGo.transform.parent);
					go.transform.localScale = _toScale;
					go.SetActive (true);
					go.transform.localPosition = originPos + new Vector3 (i * _toScale.x, j * _toScale.y,k * _toScale.z );
				}
			}
		}
	}
}
