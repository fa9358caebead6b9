/*
 * Sways an object around the local position, scale and Euler angles it has at Start, each axis set
 * to defValue + sin(elapsed × speed) × radius. Start picks one delegate per axis: the sine for a
 * non-zero speed, or a pass-through that keeps the transform's current value. Update calls a
 * swappable action that waits out startTime and then runs UpdateMove every frame. UpdateMove reads
 * each transform vector, rewrites it axis by axis and writes it back.
 */
using UnityEngine;
using System;

public class BreathMove : MonoBehaviour
{
	public float	startTime = 0;
	public Vector3	posMoveRadius;
	public Vector3	posMoveSpeed;
	public Vector3	sclMoveRadius;
	public Vector3	sclMoveSpeed;
	public Vector3	rotMoveRadius;
	public Vector3	rotMoveSpeed;
	/// <summary>
	/// Start overwrites these three with the transform's own values, so inspector values are not
	/// used; they are the centres of the sine.
	/// </summary>
	public Vector3	posDef;
	public Vector3	sclDef;
	public Vector3	rotDef;

	/// <summary>
	/// Seconds since moving began; the one phase input shared by all nine axes.
	/// </summary>
	float			curve	= 0;
	float			timer	= 0;
	Vector3			tempVec;
	/// <summary>
	/// Holds UpdateTime during the delay, then UpdateMove from then on.
	/// </summary>
	System.Action	update;

	Func<float, float, float, float, float>	updatePosX;
	Func<float, float, float, float, float>	updatePosY;
	Func<float, float, float, float, float>	updatePosZ;

	Func<float, float, float, float, float>	updateSclX;
	Func<float, float, float, float, float>	updateSclY;
	Func<float, float, float, float, float>	updateSclZ;

	Func<float, float, float, float, float>	updateRotX;
	Func<float, float, float, float, float>	updateRotY;
	Func<float, float, float, float, float>	updateRotZ;

	void Start ()
	{
		// 初期化.
		posDef	= transform.localPosition;
		sclDef	= transform.localScale;
		rotDef	= transform.localEulerAngles;

		// 開始時間（０なら即開始）.
		if ( startTime != 0 ) {
			update	= UpdateTime;
		} else {
			update	= UpdateMove;
		}

		// 各要素の処理の登録（動かない場合は何もしない処理）.
		if ( posMoveSpeed.x != 0 ) {
			updatePosX	= UpdateValue;
		} else {
			updatePosX	= UpdateValueDummy;
		}
		if ( posMoveSpeed.y != 0 ) {
			updatePosY	= UpdateValue;
		} else {
			updatePosY	= UpdateValueDummy;
		}
		if ( posMoveSpeed.z != 0 ) {
			updatePosZ	= UpdateValue;
		} else {
			updatePosZ	= UpdateValueDummy;
		}
		if ( sclMoveSpeed.x != 0 ) {
			updateSclX	= UpdateValue;
		} else {
			updateSclX	= UpdateValueDummy;
		}
		if ( sclMoveSpeed.y != 0 ) {
			updateSclY	= UpdateValue;
		} else {
			updateSclY	= UpdateValueDummy;
		}
		if ( sclMoveSpeed.z != 0 ) {
			updateSclZ	= UpdateValue;
		} else {
			updateSclZ	= UpdateValueDummy;
		}
		if ( rotMoveSpeed.x != 0 ) {
			updateRotX	= UpdateValue;
		} else {
			updateRotX	= UpdateValueDummy;
		}
		if ( rotMoveSpeed.y != 0 ) {
			updateRotY	= UpdateValue;
		} else {
			updateRotY	= UpdateValueDummy;
		}
		if ( rotMoveSpeed.z != 0 ) {
			updateRotZ	= UpdateValue;
		} else {
			updateRotZ	= UpdateValueDummy;
		}
	}
	
	void Update ()
	{
		update ();
	}

	void UpdateTime ()
	{
		timer	+= Time.deltaTime;
		if ( timer >= startTime ) {
			update	= UpdateMove;
		}
	}

	void UpdateMove ()
	{
		// The phase grows with frame time, so the sine stays in step with frame time
		// for any speed.
		curve	+= Time.deltaTime;

		// POS (ローカル座標固定).
		tempVec = transform.localPosition;
		tempVec.x = updatePosX ( tempVec.x, posDef.x, posMoveRadius.x, posMoveSpeed.x );
		tempVec.y = updatePosY ( tempVec.y, posDef.y, posMoveRadius.y, posMoveSpeed.y );
		tempVec.z = updatePosZ ( tempVec.z, posDef.z, posMoveRadius.z, posMoveSpeed.z );
		transform.localPosition = tempVec;

		// SCALE.
		tempVec = transform.localScale;
		tempVec.x = updateSclX ( tempVec.x, sclDef.x, sclMoveRadius.x, sclMoveSpeed.x );
		tempVec.y = updateSclY ( tempVec.y, sclDef.y, sclMoveRadius.y, sclMoveSpeed.y );
		tempVec.z = updateSclZ ( tempVec.z, sclDef.z, sclMoveRadius.z, sclMoveSpeed.z );
		transform.localScale = tempVec;

		// ROT (オイラー角固定).
		tempVec = transform.localEulerAngles;
		tempVec.x = updateRotX ( tempVec.x, rotDef.x, rotMoveRadius.x, rotMoveSpeed.x );
		tempVec.y = updateRotY ( tempVec.y, rotDef.y, rotMoveRadius.y, rotMoveSpeed.y );
		tempVec.z = updateRotZ ( tempVec.z, rotDef.z, rotMoveRadius.z, rotMoveSpeed.z );
		transform.localEulerAngles = tempVec;
	}

	float UpdateValue ( float floatValue, float defValue, float radius, float speed )
	{
		// speed is in radians per second. With speed 2 and radius 0.5 the value cycles defValue ±
		// 0.5 with a period of π ≈ 3.14 s; floatValue is ignored.
		float val	= defValue + Mathf.Sin ( curve * speed ) * radius;
		return		val;
	}

	float UpdateValueDummy ( float floatValue, float defValue, float radius, float speed )
	{
		return floatValue;
	}
}
