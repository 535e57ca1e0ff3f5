// Substituto do widget reCAPTCHA: uma caixa que, marcada, envia g-recaptcha-response.
document.querySelectorAll('.g-recaptcha').forEach(function (d) {
    d.innerHTML = '<label><input type="checkbox" name="g-recaptcha-response" value="' + d.dataset.sitekey + '"> Não sou um robô</label>';
});
