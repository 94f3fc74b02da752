/* Stand-in for gdi32's AddFontMemResourceEx under Mono (mapped by the dllmap in JalveRia.exe.config):
   the font is already in the process's PrivateFontCollection, so it only reports one font added. */
void *AddFontMemResourceEx(void *pbFont, unsigned int cbFont, void *pdv, unsigned int *pcFonts)
{
	*pcFonts = 1;
	return pbFont;
}
