/*
 * Start parameter carrying one flag, noCoinsHeader, false by default.
 */
using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace States {
public class AddCoinsStateStartParameter : StartParameter
{
	public bool noCoinsHeader = false;
}
}
