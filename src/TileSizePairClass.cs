namespace Archmage
{

}
