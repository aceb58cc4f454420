// Stand-in for the movie player plug-in (MediaPlayerCtrl): nothing is shown; a movie that plays ends
// (OnEnd) a few frames after Play, which Start calls when m_bAutoPlay is set.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public delegate void VideoEnd();
	public event VideoEnd OnEnd;
	public string m_strFileName;
	public bool m_bAutoPlay = true;
	public int FramesToEnd = 5;
	int framesLeft = -1;

	void Start() { if (m_bAutoPlay && !string.IsNullOrEmpty(m_strFileName)) Play(); }

	public void Load(string fileName) { m_strFileName = fileName; }
	public void Play() { framesLeft = FramesToEnd; }

	void Update()
	{
		if (framesLeft < 0 || --framesLeft > 0) return;
		framesLeft = -1;
		OnEnd?.Invoke();
	}
}
