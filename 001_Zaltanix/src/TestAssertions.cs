/*
 * Scene component whose public handlers each make one or more calls on the injected assertion
 * system, with values chosen so some checks hold and others fail. Zenject fills _assertionSystem
 * by injection, so a handler must not run before the object has been injected.
 */
using Zenject;

using Zaltanix.Frameworks.Assertion.Systems;
using UnityEngine;

public class TestAssertions : MonoBehaviour
{
	[Inject]
	private IAssertionSystem _assertionSystem;



	public void OnAssertButton01Clicked()
	{
		this._assertionSystem.IsEqual( 0, 0, "Not equal values" );
	}


	public void OnAssertButton02Clicked()
	{
		// 0 and 1 differ, so this IsEqual check fails, and no error mode is passed.
		this._assertionSystem.IsEqual( 0, 1, "Not equal values" );
	}


	public void OnAssertButton03Clicked()
	{
		// Both values are 4, so IsNotEqual fails here.
		this._assertionSystem.IsNotEqual( 4, 4, "It is equal." );
	}


	public void OnAssertButton04Clicked()
	{
		DummyClass dummy = new DummyClass();
		// A new instance never equals null, so this check fails.
		this._assertionSystem.IsEqual( null, dummy, "It is not null." );
	}


	public void OnAssertButton05Clicked()
	{
		DummyClass dummy = null;
		this._assertionSystem.IsNotEqual( null, dummy, "It is null." );
	}


	public void OnAssertButton06Clicked()
	{
		// Checks the assertion modes
		DummyClass dummy = null;
		// From here on JUST_LOG is passed, and the bool results of the checks decide whether OK is
		// logged.
		this._assertionSystem.IsEqual( null, dummy, "Class is null.", EErrorMode.JUST_LOG );

		dummy = new DummyClass();
		if ( this._assertionSystem.IsNotEqual( null, dummy, "Class is not null", EErrorMode.JUST_LOG ) )
		{
			Debug.Log( "OK" );
		}

		this._assertionSystem.IsTrue( dummy != null, "Class is null" );

		bool sampleVal = false;
		if ( this._assertionSystem.IsFalse( sampleVal, "Is not true", EErrorMode.JUST_LOG ) )
		{
			Debug.Log( "OK" );
		}
	}


	private class DummyClass
	{

	}
}
