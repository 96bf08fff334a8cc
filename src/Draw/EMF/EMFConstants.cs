namespace EVRALIX.Draw.EMF
{
}
