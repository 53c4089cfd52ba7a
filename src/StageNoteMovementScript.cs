/*
 * Process computes this object's next position from four axis speeds, a parabolic jump and a timed
 * knockback, and returns it. It sets the rotation itself but leaves transform.position unchanged,
 * so the caller must apply the result.
 */
using UnityEngine;

public class StageNoteMovementScript : MonoBehaviour {

	public float fMoveSpeed = 2f;

	public float fMoveF;
	public float fMoveB;
	public float fMoveL;
	public float fMoveR;
	public float fRot;

	public bool bJump;
	float fJumpTime;
	string sJumpDirection;
	float fJumpAngle;
	float fJumpVelocity;

	public bool bPush;
	float fPushTimer;
	float fPushTime = 0.5f;
	float fPushSpeed = 1.0f;

	public const float GRAVITY = -4.9f;
	public const float FRICTION = -0.2f;
	
	public Vector3 Process() {
		transform.rotation = Quaternion.Euler(0, fRot, 0);

		Vector3 oldpos = transform.position;
		Vector3 pos = transform.position;

		//前
		if (fMoveF != 0)
			pos += Vector3.forward * fMoveF * Time.deltaTime;

		//後
		if (fMoveB != 0)
			pos += Vector3.back * fMoveB * Time.deltaTime;

		//左
		if (fMoveL != 0)
			pos += Vector3.left * fMoveL * Time.deltaTime;

		//右
		if (fMoveR != 0)
			pos += Vector3.right * fMoveR * Time.deltaTime;


		//	ジャンプ（放物線）
		if (bJump) {

			float fPrevJumpTime = fJumpTime;
			fJumpTime += Time.deltaTime;

			// x and y are this frame's part of the displacement since the jump began: the
			// parabola at fJumpTime less the parabola at the previous frame's time.
			float x = fJumpVelocity * Mathf.Cos((fJumpAngle * Mathf.PI) / 180.0f) * (fJumpTime - fPrevJumpTime) + FRICTION * (fJumpTime - fPrevJumpTime); //X成分は摩擦が働き移動速度がおちる
			// Example: stepping from 0 to 0.1 adds v·sinθ·0.1 plus GRAVITY·0.01, which is −0.049,
			// so the fall grows as time passes.
			float y = fJumpVelocity * Mathf.Sin((fJumpAngle * Mathf.PI) / 180.0f) * (fJumpTime - fPrevJumpTime) + GRAVITY * (fJumpTime * fJumpTime - fPrevJumpTime * fPrevJumpTime); //Y成分は重力がはたらく

			//X成分は逆再生できないので0より小さい値にならないようにする
			if (x < 0) {
				x = 0;
			}
			
			if (sJumpDirection == "left") {
				pos.x -=  x;

			} else {
				pos.x +=  x;
			}

			pos.y +=  y;


			// Any height at or below 1.0 counts as landing. The position is snapped to 1.0 and the
			// jump ends.
			if (IsGround(pos)) {
				SetGround(ref oldpos, ref pos); 
			}
				
		}

		//	ノックバック
		if (bPush) {

			//押し返されている時間を計測する
			if (Time.time > fPushTimer + fPushTime) {
				bPush = false;
			} else {
				pos += Vector3.back * fPushSpeed * Time.deltaTime;
			}

		}
		

		return pos;
	}


	public void SetJump(string _direction, float _angle, float _power) {
		bJump = true;
		// Starting over from zero replaces any jump already under way, and the first step uses the
		// launch velocity.
		fJumpTime = 0; //初速でジャンプ
		sJumpDirection = _direction;
		fJumpAngle = _angle;
		fJumpVelocity = _power;
	}
	
	public void SetPush(float _time, float _speed) {
		
		//	ジャンプ中は押し返しをしない
		if (bJump)
			return;
		
		bPush = true;
		fPushTimer = Time.time;
		fPushTime = _time;
		fPushSpeed = _speed;
	}


	//地面にいるかどうか
	bool IsGround(Vector3 pos) {

		//高さ
		if (pos.y <= 1.0f)
			return true;

		return false;
	}
	
	
	void SetGround(ref Vector3 oldpos, ref Vector3 pos) {
		pos.y = 1.0f;
		bJump = false;
	}

}
