using System;
using UnityEngine;

/// <summary>
/// Picks a pill placement pattern for successive road parts and replaces it when it runs too long
/// or leaves a gap.
/// </summary>
public class PatternManager {

	private Pattern pattern;	// Current pattern behaviour
	public float maxLength = 10;	// Patterns will finish after certain amount of
	public float gapDistance = 6.5f;	// Minimun gap to start another pattern
	// notes

	/* Contains the different patterns to be created 
	* A Pattern is repeated every x amount of notes (variable)
	*/

	public static string[] patterns={"patterns","line","sin","cos","random"};

	//Creates a pattern with the supplied name
	public void createPattern(GameObject roadPart, string patternName) {

		// Draws again until it picks a pattern that the cases below make.
		while(patternName=="patterns") {
			patternName=patterns[UnityEngine.Random.Range(0,patterns.Length)];
		}

		switch (patternName) {
		//Creates a wave pattern
		case "sin":
			WavePattern w = new WavePattern();
			w.waveLength = UnityEngine.Random.Range(0.2f,0.5f);
			// Int overload: returns 20 to 49, the upper bound is excluded.
			maxLength = UnityEngine.Random.Range(20,50);
			w.startPattern(roadPart);
			pattern = w;
			break;

		case "cos":
			WaveAntiPattern wa = new WaveAntiPattern();
			wa.waveLength = UnityEngine.Random.Range(0.2f,0.5f);
			maxLength = UnityEngine.Random.Range(20,50);
			wa.startPattern(roadPart);
			pattern = wa;
			break;

		case "line":
			pattern=new LinePattern();
			maxLength = UnityEngine.Random.Range(20,50);
			pattern.startPattern(roadPart);
			break;

		case "note":
			pattern=new NotePattern();
			maxLength = UnityEngine.Random.Range(20,50);
			pattern.startPattern(roadPart);
			break;

		case "random":
			pattern=new RandomPattern();
			maxLength = UnityEngine.Random.Range(20,50);
			pattern.startPattern(roadPart);
			break;
		}

	}

	//Creates a random pattern
	public void createPattern(GameObject roadPart) {
		string patternName = patterns[UnityEngine.Random.Range(0,patterns.Length)];

		createPattern(roadPart, patternName);
	}


	//Sets the next note applying the pattern effect, changing the pattern if necessary
	public void setNextNote(GameObject roadpart) {
		setNextNote(roadpart, false);
	}

	//Sets the next note applying the pattern effect, changing the pattern if necessary, modifying patterns depending on note tune
	public void setNextNote(GameObject roadpart, int tune) {
		//create new pattern if current is null

		if(pattern==null) {
			createPattern(roadpart);
			pattern.currentTune=tune;
		}
		else {
			pattern.currentTune=tune;
			pattern.setNextNote(roadpart);
		}
	}

	public void setNextNote(GameObject roadPart, bool changePattern) {

		//create new pattern if needed


		if(changePattern || pattern==null || pattern.getLastNoteDistance(roadPart)>=gapDistance || pattern.getFirstNoteDistance(roadPart)>=maxLength) {
			createPattern(roadPart);
		}

		//pass to the pattern behaviour
		else {
			pattern.setNextNote(roadPart);
		}
	}




	/// <summary>
	/// Base pattern that records its first and last road part and leaves the pill untouched.
	/// </summary>
	public class Pattern {
		//Reference to the first and last patternprefab
		protected GameObject lastNoteFx;
		protected GameObject firstNoteFx;

		public float currentTune=0;

		//Create a new pattern at the specified piece 
		public virtual void startPattern(GameObject roadPart) {
			firstNoteFx=roadPart;
			lastNoteFx=roadPart;
		}

		//Sets the next note
		public virtual void setNextNote(GameObject roadPart) {
			//Translate the pill (if the pattern includes one)
			Transform t = roadPart.transform.FindChild("pill");
			if(t!=null) {
				movePill(t,roadPart);
			}
			// Updated after moving the pill, so the distances use the previous part.
			lastNoteFx=roadPart;
		}


		public  float getFirstNoteDistance(GameObject roadPart) {
			return Vector3.Distance(firstNoteFx.transform.position,roadPart.transform.position);
		}


		public  float getLastNoteDistance(GameObject roadPart) {
			return Vector3.Distance(lastNoteFx.transform.position,roadPart.transform.position);
		}

		public virtual void movePill(Transform pill, GameObject roadPart) {
			
		}


	}

	public class WavePattern : Pattern {
		public float waveLength=0.2f;
		public float spread = 0.8f;


		public override void startPattern(GameObject roadPart) {
			firstNoteFx=roadPart;
			lastNoteFx=roadPart;
		}

		//Calculate the position of the pill in the wave
		public override void movePill(Transform pill, GameObject roadPart) {
			// Lateral offset = spread*sin(distance from first part*waveLength); e.g. distance 5
			// and waveLength 0.3 give 0.8*sin(1.5) ≈ 0.8.
			pill.Translate(Vector3.right*spread*Mathf.Sin(getFirstNoteDistance(roadPart)*waveLength));
			
		}	
	}

	//Generates a pattern where the notes move depending on current Note
	public class NotePattern : Pattern {
		public float noteDistance = .2f;
		public float spread = 1.2f;
		
		
		public override void startPattern(GameObject roadPart) {
			firstNoteFx=roadPart;
			lastNoteFx=roadPart;
		}
		
		//Calculate the position of the pill
		public override void movePill(Transform pill, GameObject roadPart) {
			
			// Integer division: tunes with %12 in 0-5 shift by +spread, 6-11 by -spread; 6 or 12
			// gives 0 and then -1.
			pill.Translate(Vector3.right*spread*(1-currentTune%12/6));//Mod 12 to avoid going far from center
			
		}	
	}
	
	//Generates a wave-like pattern depending on notes distances
	public class WaveAntiPattern : Pattern {
		public float waveLength=0.2f;
		public float spread = 0.8f;
		
		public override void startPattern(GameObject roadPart) {
			firstNoteFx=roadPart;
			lastNoteFx=roadPart;
		}
		
		//Calculate the position of the pill
		public override void movePill(Transform pill, GameObject roadPart) {
			
			if(pill!=null) {
				pill.Translate(Vector3.right*spread*Mathf.Cos(getFirstNoteDistance(roadPart)*waveLength));
			}
		}	
	}


	//Moves the pill laterally in a random fashion
	public class LinePattern : Pattern {

		private float shiftX;

		//Sets the position of the road section to the create line with a random position
		public override void startPattern (GameObject roadPart)
		{
			firstNoteFx=roadPart;
			lastNoteFx=roadPart;
			// Random shift in [-1.2, 1.2) applied to every pill of this line.
			shiftX = (UnityEngine.Random.value*3-1.5f)*0.8f;

			Transform obstacle = roadPart.transform.FindChild("pill");
			if(obstacle!=null) {
				obstacle.Translate(Vector3.right*shiftX);
			}
		}

		//All the line moves position equally
		public override void movePill(Transform pill, GameObject roadPart) {
			pill.Translate(Vector3.right*shiftX);
			
		}
	}

	public class RandomPattern : Pattern {

		//PEQUEÑO RAND
		private float spread=.5f;

		//Sets the position of the road section to the create line with a random position
		public override void startPattern (GameObject roadPart)
		{
			firstNoteFx=roadPart;
			lastNoteFx=roadPart;
		}

		//All the line moves position equally
		public override void movePill(Transform pill, GameObject roadPart) {
			// The spread grows with the gap to the previous part and is capped at 1.2.
			spread=Mathf.Min(1.2f,getLastNoteDistance(roadPart)*.3f);
			pill.Translate(Vector3.right*UnityEngine.Random.Range(-spread,spread));
		}
	}



}
