/*
 * Unless the ship has crashed, each new press of the input steps it through three directions (up,
 * straight, down) and turns a child arrow sprite to match. The ship moves vertically only while a
 * 5-unit rightward ray from just above or below its center hits a collider, and its height is then
 * clamped.
 */
using UnityEngine;

public class DirectionShip : ShipBase {

	private enum Directions{
		up,
		straight,
		down
	}

	private Directions _dir = Directions.straight;
	
	private int _prevInputState;
	private Transform _arrowSprite;

	// Use this for initialization
	void Start () {
		BaseStart();
		
		_arrowSprite = transform.FindChild("ArrowSprite");
		// Each direction step below turns the arrow by 90 degrees, so its angle follows _dir.
		_arrowSprite.Rotate(0,0,-90);
	}
	
	// Update is called once per frame
	void Update () {
		//check crash status
		if(IsCrashed()){
			return;
		}

		//check input status
		ReadInput();
		// Acts only on a change from zero, so holding -1 from straight moves to up once, not
		// further.
		if(_prevInputState == 0){
			if(_oma_input != 0)
			{
				_prevInputState = _oma_input;
				if(_oma_input == -1){
					if(_dir == Directions.straight)
					{
						_dir = Directions.up;
						_arrowSprite.Rotate(0, 0, 90);
					}
					else if(_dir == Directions.down)
					{
						_dir = Directions.straight;
						_arrowSprite.Rotate(0, 0, 90);
					}
				}else if(_oma_input == 1){
					if(_dir == Directions.straight)
					{
						_dir = Directions.down;
						_arrowSprite.Rotate(0, 0, -90);
					}
					else if(_dir == Directions.up)
					{
						_dir = Directions.straight;
						_arrowSprite.Rotate(0, 0, -90);
					}
				}
			}
		}
		// Stored every frame, so releasing the input to zero allows the next press.
		_prevInputState = _oma_input;

		//check raycast 
		RaycastHit2D hit_up = Physics2D.Raycast(transform.position+new Vector3(0f, 0.5f, 0f), Vector2.right, 5.0f);
		RaycastHit2D hit_down = Physics2D.Raycast(transform.position+new Vector3(0f, -0.5f, 0f), Vector2.right, 5.0f);
		Debug.DrawRay(transform.position+new Vector3(0f, 0.5f, 0f), Vector2.right, Color.red);
		Debug.DrawRay(transform.position+new Vector3(0f, -0.5f, 0f), Vector2.right, Color.red);

		if(hit_up.collider != null || hit_down.collider != null){
			if(_dir == Directions.down)
				transform.Translate(0.0f,-Time.deltaTime*_rotateSpeed,0.0f);
			else if(_dir == Directions.up)
				transform.Translate(0.0f,Time.deltaTime*_rotateSpeed,0.0f);
		}

		//fix position
		Vector3 temp = transform.position;
		// Keeps y within -4.70 to 4.70 after any movement.
		if(temp.y > 4.70f){
			temp.y = 4.70f;
		}
		if(temp.y < -4.70f){
			temp.y = -4.70f;
		}

		transform.position = temp;
	}
}
