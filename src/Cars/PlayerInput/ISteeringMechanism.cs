namespace Cars.PlayerInput {

	/// <summary>
	/// An on-screen way of steering: shown while chosen, it gives a steering factor of -1..1.
	/// </summary>
	public interface ISteeringMechanism {
		void Show();
		void Hide();
		float CalculateSteeringFactor();
	}
}
