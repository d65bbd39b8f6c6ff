/*
 * Compressor and limiter filter on Unity's audio thread. OnAudioFilterRead applies pre-gain and
 * builds a level envelope per channel through EnvelopeDetector, taking the louder of two channels.
 * It converts each envelope sample to dB, computes gain reduction from threshold, ratio and a soft
 * knee, and scales every channel of that frame by the reduction times post-gain. The deepest
 * reduction is kept in peakGainReduction, which Update zeroes on request.
 */
using UnityEngine;
using System;
public class AudioCompressor : MonoBehaviour {

	/// <summary>
	/// Shared by all instances; Awake replaces it with the output rate before the detectors are
	/// built, since their time constants depend on it.
	/// </summary>
	public static int sampleRate = 44100;

	delegate float SlopeCalculation(float ratio);
	
	public bool bypass;

	[Range(1, 20)]
	public float ratio = 1.0f;

	[Range(-60, 0)]
	public float                        threshold;

	[Range(0, 1)]
	public float                        knee = 0.2f;

	[Range(-12,24)]
	public float                        preGain;

	[Range(-12,24)]
	public float                        postGain;

	public enum ProcessType{ Compressor, Limiter }

	[Range(0, 200)]
	public float attackTime = 10.0f;

	[Range(10, 3000)]
	public float releaseTime = 50.0f;

	public ProcessType processType;

	public EnvelopeDetector.DetectionMode detectMode;

	public float peakGainReduction;

	public bool resetPeakGainReduction;

	EnvelopeDetector[] m_EnvelopeDetector;

	
	SlopeCalculation m_SlopeFunc;

	/// <summary>
	/// Turns a ratio into the fraction of overshoot removed: ratio 4 gives 0.75, so a signal 8 dB
	/// over threshold is reduced by 6 dB, leaving 2 dB.
	/// </summary>
	public float CompressorSlope(float ratio)
	{
		ratio = 1.0f - 1.0f / ratio;
		return ratio;
	}
	
	/// <summary>
	/// A slope of 1 removes all overshoot, holding the level at the threshold whatever the ratio.
	/// </summary>
	public float LimiterSlope(float ratio)
	{	
		return 1.0f;
	}

	void Awake()
	{
		sampleRate = AudioSettings.outputSampleRate;
		_Awake();
	}

	/// <summary>
	/// The slope function is fixed here, so a later change to processType, attackTime, releaseTime
	/// or detectMode takes effect only when the detectors are rebuilt.
	/// </summary>
	void _Awake()
	{
		if(processType == ProcessType.Compressor){
			m_SlopeFunc = CompressorSlope;			
		}
		else if(processType == ProcessType.Limiter){
			m_SlopeFunc = LimiterSlope;
		}

		m_EnvelopeDetector = new EnvelopeDetector[2];
		m_EnvelopeDetector[0] = new EnvelopeDetector(attackTime, releaseTime, detectMode, sampleRate);
		m_EnvelopeDetector[1] = new EnvelopeDetector(attackTime, releaseTime, detectMode, sampleRate);
	}
	
	// Update is called once per frame
	void Update () {
		if(resetPeakGainReduction){
			peakGainReduction = 0.0f;
			resetPeakGainReduction = false;
		}
	}
	
	void OnAudioFilterRead(float[] data, int numChannels)
	{
		if(m_EnvelopeDetector == null || m_EnvelopeDetector.Length == 0 || (m_EnvelopeDetector.Length>0 && m_EnvelopeDetector[0] == null)){
			// Detectors missing on the audio thread are rebuilt here, and that buffer passes
			// through unprocessed.
			_Awake();
		}
		else if(!bypass){
			float	dyGain = 0.0f;
			float	dySlope = 0.0f;
			float	alpha = AudioUtil.dB2Amp(postGain);
			if (preGain != 0.0f) {
				float preAmp = AudioUtil.dB2Amp(preGain);
				for (int i = 0; i < data.Length; i++)
					data[i] *= preAmp;
			}
			
			float[][] envelope = new float[numChannels][];
			if(numChannels == 2){
				float[][] channelBuffer;
				AudioUtil.DeinterleaveBuffer(data, out channelBuffer, numChannels);
				m_EnvelopeDetector[0].GetEnvelope(channelBuffer[0], out envelope[0]);
				m_EnvelopeDetector[1].GetEnvelope(channelBuffer[1], out envelope[1]);
				
				for (int i = 0; i < envelope[0].Length; i++) {
					envelope[0][i] = Mathf.Max (envelope[0][i], envelope[1][i]);
				}//find most prominent channel
			} else if(numChannels == 1) {
				m_EnvelopeDetector[0].GetEnvelope(data, out envelope[0]);
			}			
			// With threshold -20 and knee 0.2, kneeStart is 4 and the knee spans -22 to -18 dB. At
			// -20 dB with ratio 4, the slope becomes 0.75 × 0.25 = 0.1875, for a gain of -0.375
			// dB. A threshold of 0 switches the knee off.
			float kneeStart = threshold * knee * -1.0f;
			float threshKnee = threshold - kneeStart / 2;
			float threshRev = threshold + kneeStart / 2;
			int dataIndex = 0;
			for (int j = 0; j < envelope[0].Length; j++)
			{
				float envSampledB = AudioUtil.Amp2dB(envelope[0][j]);
				dySlope = m_SlopeFunc(ratio);
				
				if (kneeStart > 0 && envSampledB > threshKnee && envSampledB < threshRev) {
					dySlope *= (envSampledB - threshKnee) / kneeStart * 0.5f;
					dyGain = dySlope * (threshKnee - envSampledB);
				} else {
					// A NaN level leaves dyGain at the previous sample's value; outside the knee,
					// the gain is clamped so it only ever reduces.
					if(!float.IsNaN(envSampledB)){
						dyGain = dySlope * (threshold - envSampledB);
					}
					dyGain = Mathf.Min(0.0f, dyGain); 
				}
				
				// Tracks the most negative dB gain seen, so it meters the deepest reduction since
				// the last reset.
				if (dyGain < peakGainReduction) {
					peakGainReduction = dyGain;
				}
				
				dyGain = AudioUtil.dB2Amp(dyGain);
				// One gain per frame, applied to every channel so the stereo image does not shift;
				// dataIndex steps over interleaved frames.
				for (int c = 0; c < numChannels; c++)
				data[dataIndex + c] *= dyGain * alpha;
				dataIndex += numChannels;
			}
		}
		else{
			peakGainReduction = 0.0f;
		}

	}


	
	public class AudioUtil
	{
		public static float dB2Amp(float v)
		{
			return Mathf.Pow(10.0f, v / 20.0f);
		}
		
		public static float Amp2dB(float v)
		{
			return 20.0f * Mathf.Log10(v);
		}
		
		/// <summary>
		/// Splits interleaved data, so L0 R0 L1 R1 becomes L0 L1 and R0 R1; integer division drops
		/// any trailing partial frame.
		/// </summary>
		public static void DeinterleaveBuffer(float[] source, out float[][] output, int sourceChannels) {
			int origSamples = source.Length / sourceChannels;
			output = new float[sourceChannels][];
			for (int i = 0; i < sourceChannels; i++)
			{
				output[i] = new float[origSamples];
				for (int j = 0; j < origSamples; j++)
					output[i][j] = source[j * sourceChannels + i];
			}
		}
		
	}
	
	public class EnvelopeDetector
	{
		protected float m_AttackTime;
		protected float m_ReleaseTime;
		protected float m_AttackGain;
		protected float m_ReleaseGain;
		protected float m_SampleRate;
		protected float m_EnvelopeSample = 0.0f;
		
		public enum DetectionMode{Peak, RMS};
		protected DetectionMode m_DetectMode;
		
		protected IEnvelopeDetection m_Detector;
		
		
		public EnvelopeDetector(float a, float r, DetectionMode mode, int sampleRate)
		{
			m_AttackTime = a;
			m_ReleaseTime = r;
			m_DetectMode = mode;
			
			switch(m_DetectMode)
			{
			case DetectionMode.Peak:
				m_Detector = new DetectPeak();
				break;
				
			case DetectionMode.RMS:
				m_Detector = new DetectRMS();
				break;
			}
			m_SampleRate = sampleRate;		
			
		}
		
		public DetectionMode DetectMode
		{
			set{ m_DetectMode = value;}
			get{ return m_DetectMode;}
		}
		
		public void GetEnvelope(float[] audioData, out float[] envelope)
		{
			envelope = new float[audioData.Length];
			m_Detector.Buffer = audioData;
			// One-pole coefficients: a 10 ms attack at 44100 Hz spans 441 samples, giving
			// exp(-1/441) ≈ 0.9977. The envelope state persists across calls, so buffers join
			// smoothly.
			m_AttackGain =  Mathf.Exp( -1.0f / (m_AttackTime * 0.001f * m_SampleRate) ) ;
			m_ReleaseGain = Mathf.Exp( -1.0f / (m_ReleaseTime * 0.001f * m_SampleRate) );
			for(int i = 0; i < audioData.Length; i++)
			{
				float detectPeak = m_Detector[i];
				
				// A rising detector value follows the attack coefficient and a falling one the
				// release coefficient.
				if(m_EnvelopeSample < detectPeak){
					m_EnvelopeSample = m_AttackGain * (m_EnvelopeSample - detectPeak) + detectPeak;
				}else{
					m_EnvelopeSample = m_ReleaseGain * (m_EnvelopeSample - detectPeak) + detectPeak;
				}
				envelope[i] = m_EnvelopeSample;
			}
		}		
	}
	
	public class DetectPeak : IEnvelopeDetection
	{
		float[] m_Buffer;
		
		public float[] Buffer
		{
			get{ return m_Buffer;}
			set{ m_Buffer = value;}
		}
		
		public float this[int index]
		{
			get{
				return Mathf.Abs(m_Buffer[index]);
			}
		}
		
		public void Reset(){}
	}
	
	public class CircularBuffer
	{
		private float[] buffer;
		int nextFree;
		
		public CircularBuffer(int length)
		{
			buffer = new float[length];
			nextFree = 0;
		}
		
		public int Length
		{
			get{ return buffer.Length;}
		}
		
		public void Write(float v)
		{
			buffer[nextFree] = v;
			nextFree = (nextFree + 1) % buffer.Length;
		}
		
		public float Read()
		{
			// Returns the slot that the next Write overwrites, which is the oldest value once the
			// buffer has wrapped.
			return buffer[nextFree];
		}
	}
	
	public class DetectRMS : IEnvelopeDetection
	{
		float[] m_Buffer;
		CircularBuffer m_RMSWindow;
		int m_Iter;
		float m_LastTotal;
		
		public DetectRMS(){
			m_Iter = 0;
			m_LastTotal = 0.0f;
			m_RMSWindow = new CircularBuffer(128);
		}
		
		public float[] Buffer
		{
			get{ return m_Buffer;}
			set{ m_Buffer = value;}
		}
		
		public float this[int index]
		{
			get{
				float x = m_Buffer[index] * m_Buffer[index];
				float total = 0.0f;
				float result = 0.0f;
				
				// Keeps a running sum of squares over a 128-sample window. Once full, the oldest
				// square is subtracted as the newest is added; before that, the sum is divided by
				// index plus one.
				if(m_Iter < m_RMSWindow.Length - 1) {
					total = m_LastTotal + x;
					result = Mathf.Sqrt( 1.0f / (float)(index + 1) * total );					
				}else{
					total = m_LastTotal + x - m_RMSWindow.Read();
					result = Mathf.Sqrt( 1.0f / (float)m_RMSWindow.Length * total );
				}
				
				m_RMSWindow.Write(x);
				
				m_LastTotal = total;
				m_Iter ++;
				
				return result;
			}
		}
		
		public void Reset(){
			m_Iter = 0;
			m_LastTotal = 0.0f;
			m_RMSWindow = new CircularBuffer(128);
		}
	}
	
	public interface IEnvelopeDetection
	{
		float[] Buffer{ get; set;}
		
		float this[int index]{ get;}
		
		void Reset();
	}
}
