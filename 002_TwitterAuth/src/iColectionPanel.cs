/*
 * Contract for a collection panel: initialization, show state, drawing, per-frame update and the
 * rectangle of its button.
 */
using UnityEngine;

public interface IColectionPanel
{
	void Init();
	bool isPanelShowing();
	void drawPanel();
	void showPanel(int _collectionNumber, int _itemNumber, Vector2 _pos, bool itsTask);
	void updateCP();
	Rect getBtnRect();
}
