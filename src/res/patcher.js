window.onload = function()
{
	window.external.invokeEvent( 1 );
};

function setProgress( percent )
{
	document.getElementById( "PATCHER_BAR1" ).style.width = ( percent * 3 ) + "px";
	document.getElementById( "PATCHER_BAR2" ).style.left = ( 100 + percent * 3 ) + "px";
	document.getElementById( "PATCHER_BAR_LBL" ).innerHTML = percent + "%";
	if( percent == 100 )
		window.external.invokeEvent( 2 );
}
