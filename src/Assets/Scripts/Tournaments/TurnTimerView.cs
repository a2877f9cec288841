/// <summary>
/// Counts down TimeForTurn seconds from each enable, feeding the remaining fraction to the progress
/// bar's _Cutoff; at zero it raises onComplete and deactivates its GameObject, and disabling zeroes
/// the timer.
/// </summary>
public class TurnTimerView : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject progressBar;
	
	private float _timeForTurn;
	private float _timer;

	public delegate void OnCompleteDelegate();
	public event OnCompleteDelegate onComplete;

	public float TimeForTurn
	{
		get { return _timeForTurn;}
		set { _timeForTurn = value; }
	}

	private void Start()
	{
		OnStartTimer();
	}

	private void OnEnable()
	{
		OnStartTimer();
	}
	
	private void OnDisable()
	{
		OnStopTimer();
	}
	
	private void OnStartTimer()
	{
		if (_timeForTurn > 0f)
		{
			_timer = _timeForTurn;	
		}
	}

	private void OnStopTimer()
	{
		_timer = 0f;
	}

	private void Update()
	{
		if (_timer <= 0f)
		{
			return;
		}
		
		_timer -= UnityEngine.Time.deltaTime;

		if (_timer <= 0f)
		{
			if (onComplete != null)
			{
				onComplete();
			}

			NGUITools.SetActive(gameObject, false);
		}
		else if (progressBar != null)
		{
			// InverseLerp turns the remaining time into a 0–1 fraction: a 10 s turn with 2.5 s
			// left sets _Cutoff to 0.25.
			progressBar.renderer.material.SetFloat("_Cutoff", UnityEngine.Mathf.InverseLerp(0f, _timeForTurn, _timer));
		}
	}
}
